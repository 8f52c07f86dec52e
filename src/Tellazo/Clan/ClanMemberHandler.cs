/*
 * One member row in the clan management list. ClanMemberList writes the name and level, stores the
 * member's user id, and hides the kick button on the player's own row by matching the stored
 * userId. A kick sends ClanKick for the active profile's clan. On a non null response it shows a
 * confirmation that closes by itself and destroys this row.
 */
using Tellazo.Communication.Server;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.PlayerProfile;

namespace Tellazo.Clan
{
    public class ClanMemberHandler : MonoBehaviour
    {
        [SerializeField]
        Text _userName;

        [SerializeField]
        Text _level;

        [SerializeField]
        Button _kickButton;

        int _otherUserId;

        private void Awake()
        {
            _kickButton.onClick.AddListener(() =>
            {
                OnKickBtnClick();
            });
        }

        private void Destroy()
        {
            _kickButton.onClick.RemoveAllListeners();
        }
        public void ClanMemberList(string userName, int Level, int OtherUserId)
        {
            _userName.text = userName;
            _level.text = Level.ToString();
            _otherUserId = OtherUserId;
            if(OtherUserId == PlayerPrefs.GetInt("userId"))
            {
                _kickButton.gameObject.SetActive(false);
            }
        }
        public void OnKickBtnClick()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            int clanId = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.ClanKick(userId, accessToken, clanId, _otherUserId, (ClanKickResponse _response) =>
            {
                if (_response != null)
                {
                    // The popup is activated before DisplayMsg is called through its static
                    // _instance, which is assigned in that popup's Awake.
                    PopupFactory.Instance.Activate<ClanInvitedPopup>();
                    ClanInvitedPopup._instance.DisplayMsg("Kicked Out Succesfully", false);
                    Destroy(gameObject);
                }
            });
        }
    }
}
