/*
 * Management view of the player's clan. Each Activate requests the active clan's details and
 * spawns one ClanMemberHandler row per member under ParentPanel. Deactivate destroys those rows
 * and clears spawnOnce, so the next opening rebuilds the list. Invite opens the friends list for
 * Facebook users and a Facebook confirmation for everyone else. Leave sends ClanLeave and, on
 * success, clears admin status and the clan id, then returns to the hub with the top list open.
 */
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;

namespace Tellazo.Clan
{
    public class ManageClanPopup : PopupBase
    {
        [SerializeField]
        Button inviteButton;

        [SerializeField]
        Button leaveClanButton;

        [SerializeField]
        GameObject ClanMemberPrefab;

        [SerializeField]
        RectTransform ParentPanel;

        List<GameObject> ClanMemberGOList = new List<GameObject>();

        /// <summary>
        /// Set once the first row spawns; while it is true a detail response adds nothing, so a
        /// second reply before Deactivate can't duplicate the rows.
        /// </summary>
        bool spawnOnce;

        /// <summary>
        /// Assigned in Start; the invite and leave handlers read it, so they rely on Start having
        /// run before a click.
        /// </summary>
        private AudioManager _audioManager;

        private void Start()
        {
            _audioManager = FindObjectOfType<AudioManager>();
        }

        private void Awake()
        {
            inviteButton.onClick.AddListener(() =>
            {
                OnInviteBtnClick();
            });

            leaveClanButton.onClick.AddListener(() =>
            {
                OnLeaveCLanBtnClick();
            });
        }

        void OnDestroy()
        {
            inviteButton.onClick.RemoveAllListeners();
            leaveClanButton.onClick.RemoveAllListeners();
        }


        public override void Activate()
        {
            base.Activate();

            m_ManageClan();
        }

        private void m_ManageClan()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            int id = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.ClanGetDetail(userId, accessToken, id, (ClanGetDetailResponse response) =>
            {
                // A null response or an empty member list leaves the panel empty and spawnOnce
                // false.
                if (!spawnOnce && response != null)
                {
                    for (int i = 0; i < response.member_list.Count; i++)
                    {
                        GameObject ClanMemberlist = Instantiate(ClanMemberPrefab);
                        ClanMemberlist.transform.SetParent(ParentPanel.transform, false);
                        ClanMemberlist.transform.localScale = new Vector3(1, 1, 1);
                        // Each row hides its own kick button when the member's id equals the
                        // stored userId.
                        ClanMemberlist.GetComponent<ClanMemberHandler>().ClanMemberList(response.member_list[i].user_name, response.member_list[i].level, response.member_list[i].user_id);
                        ClanMemberGOList.Add(ClanMemberlist);
                        spawnOnce = true;
                    }
                }
            });
        }

        public override void Deactivate()
        {
            base.Deactivate();
            foreach(GameObject clanMemberGo in ClanMemberGOList)
            {
                Destroy(clanMemberGo);
            }
            ClanMemberGOList.Clear();
            spawnOnce = false;
        }

        /// <summary>
        /// The back key closes the clan chat manage popup first, then the topmost popup.
        /// </summary>
        public override void OnBackKeyPressed()
        {
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.DeactivateTopPopup();
        }

        void OnInviteBtnClick()
        {
            _audioManager.PlaySound("PopupButton");
            // Any value other than 1, including the 0 that GetInt returns for a missing key, takes
            // the confirmation path.
            if (PlayerPrefs.GetInt("isFacebookUser") == 1)
            {
                PopupFactory.Instance.Activate<FriendsListPopup>();
                PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
                PopupFactory.Instance.Deactivate<ManageClanPopup>();
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                FacebookConfirmationPopup._instance.DisplayMsg("To invite your friends", 0);
            }
        }

        void OnLeaveCLanBtnClick()
        {
            _audioManager.PlaySound("PopupButton");
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            int id = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.ClanLeave(userId, accessToken, id, (ClanLeaveResponse response) =>
            {
                // On a null response the player stays in the clan views, with the profile
                // unchanged.
                if(response != null)
                {
                    ActivePlayerProfile.Main.IsClanAdmin = false;
                    PopupFactory.Instance.Activate<ClanPagePopup>();
                    PopupFactory.Instance.Activate<Top5ClanPopup>();
                    PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
                    PopupFactory.Instance.Deactivate<ManageClanPopup>();
                    ActivePlayerProfile.Main.ClanId = 0;
                }
            });
        }

    }
}
