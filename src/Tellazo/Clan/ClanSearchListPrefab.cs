/*
 * Clan row that fills name, count and id with no member limit check. Join stores the clan id in
 * PlayerPrefs, then sends ClanJoin. On a non null response it sets the profile's clan as a non
 * admin member, closes the top list and hub popups, and opens the two clan chat popups.
 */
using Tellazo.Communication.Server;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.PlayerProfile;

namespace Tellazo.Clan
{
    public class ClanSearchListPrefab : MonoBehaviour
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
            _clanName.text = clanName;
            _PlayerCount.text = memberCount.ToString();
            _clanId = clanId;
        }

        public void OnJoinBtnClick()
        {
            int userid = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            // Written before the server answers, so the stored id stays even when the join fails
            // or returns null.
            PlayerPrefs.SetInt("clanId", _clanId);

            ServerCommunicator.Main.ClanJoin(userid, accessToken, _clanId, (ClanJoinResponse _response) =>
            {
                if (_response != null)
                {
                    ActivePlayerProfile.Main.ClanId = _clanId;

                    ActivePlayerProfile.Main.IsClanAdmin = false;

                    PopupFactory.Instance.Deactivate<Top5ClanPopup>();

                    PopupFactory.Instance.Deactivate<ClanPagePopup>();

                    PopupFactory.Instance.Activate<ClanChatManagePopup>();

                    PopupFactory.Instance.Activate<ChatClanPopup>();
                }
            });
        }
    }
}
