/*
 * One row of a clan list, with name, member count and a join button. ClanTopList fills the row and
 * stores the clan id, hiding the join button for a clan at exactly 100 members. Join sends
 * ClanJoin with the stored user id and access token. On a non null response it records the clan in
 * the active profile as a non admin member, closes the hub, search and create popups, and opens
 * the two clan chat popups.
 */
using Tellazo.Communication.Server;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.PlayerProfile;

namespace Tellazo.Clan
{
    public class ClanListPrefabHandler : MonoBehaviour
    {
        [SerializeField]
        Text _clanName;

        [SerializeField]
        Text _PlayerCount;

        [SerializeField]
        Button _joinButton;

        int _clanId;
        private void Awake()
        {
            _joinButton.onClick.AddListener(() =>
            {
                OnJoinBtnClick();
            });
        }

        void Destroy()
        {
            _joinButton.onClick.RemoveAllListeners();
        }

        public void ClanTopList(string clanName, int memberCount, int clanId)
        {
            // Example: a count of 100 hides the join button and writes "100"; 99 or 101 leave the
            // button as it is.
            if(memberCount == 100)
            {
                _joinButton.gameObject.SetActive(false);
                _clanName.text = clanName;
                _PlayerCount.text = "100";
                _clanId = clanId;
            }
            else
            {
                _clanName.text = clanName;
                _PlayerCount.text = memberCount.ToString();
                _clanId = clanId;
            }

        }

        public void OnJoinBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            int userid = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");

            ServerCommunicator.Main.ClanJoin(userid, accessToken, _clanId, (ClanJoinResponse _response) =>
            {
                // A null response changes neither the profile nor the popups and shows no message.
                if (_response != null)
                {
                    ActivePlayerProfile.Main.ClanId = _clanId;

                    ActivePlayerProfile.Main.IsClanAdmin = false;

                    PopupFactory.Instance.Deactivate<ClanPagePopup>();

                    PopupFactory.Instance.Deactivate<SearchClanPopup>();

                    PopupFactory.Instance.Deactivate<CreateClanPopup>();

                    PopupFactory.Instance.Activate<ClanChatManagePopup>();

                    PopupFactory.Instance.Activate<ChatClanPopup>();
                }
            });
        }
    }
}
