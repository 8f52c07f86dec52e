/*
 * One tappable notification row: NotificationScreen fills its public properties from a server
 * entry and calls ShowMessage, which shows the message and a relative time. A tap runs OnRespond,
 * which requires a GoogleLogin session and enough diamonds and then branches on notification_type.
 * A room invite answers RoomRespond and joins the room, a clan match invite accepts the clan room
 * and opens the clan chat popups, and a clan invite joins the clan. Game settings are written to
 * GameManager and RoomManager only inside the server callbacks, so nothing changes until an answer
 * arrives.
 */
using System;
using Tellazo.Clan;
using Tellazo.Communication.Server;
using Tellazo.Pvp;
using Tellazo.TagTeam;
using Tellazo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tellazo.Notification
{
    public class NotificationHandler : MonoBehaviour
    {
        /// <summary>
        /// These type codes must match the ones NotificationScreen uses to decide which properties
        /// to fill.
        /// </summary>
        const int TYPE_ROOM_INVITE = 1;

        const int TYPE_CLAN_INVITE = 2;

        const int TYPE_CLAN_MATCH_INVITE = 3;

        [SerializeField]
        Text message;

        [SerializeField]
        Text time;
        /// <summary>
        /// NotificationScreen sets these properties, and any that a type does not use keep their
        /// defaults; for example, diamond stays 0 for clan invites.
        /// </summary>
        public int roomId { get; set; }
        public string teamId { get; set; }

        public string msg { get; set; }

        public int notification_type { get; set; }

        public GameType game_type { get; set; }
        public GameMode game_mode { get; set; }
        public int diamond { get; set; }
        public int clan_room_id { get; set; }
        public int clan_id { get; set; }

        public string Message { get; set; }

        public string Time { get; set; }

        ClanRequestDetailResponse _clanDetailResponse;

        void Awake()
        {
            // The listener is attached to the Button on this same GameObject, so the whole row is
            // the tap target.
            GetComponent<Button>().onClick.AddListener(() => OnRespond());
        }

        void OnRespond()
        {
            FindObjectOfType<AudioManager>().PlaySound("Popupbutton");
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            // Any login type other than GoogleLogin skips all server calls and opens
            // FacebookConfirmationPopup instead.
            if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GoogleLogin)
            {
                
                // diamond is the fee carried by room and clan match invites. Clan invites never
                // set it, so at 0 the check passes for any non-negative balance. Rows whose
                // notification_type matches none of the three codes pass this check and then do
                // nothing.
                if (PlayerProfile.ActivePlayerProfile.Main.PlayerDiamond >= diamond)
                {
                    if (notification_type == TYPE_ROOM_INVITE)
                    {
                        ServerCommunicator.Main.RoomRespond(userId, accessToken, roomId, teamId,
                            1, (RoomRespondResponse response) =>
                            {
                                // Only status 1 counts as joined; any other status shows
                                // RoomStartedPopup and leaves GameManager untouched.
                                if (response.status == 1)
                                {
                                    Debug.Log("roomPlayerId :  " + response.roomTeamPlayerId);

                                    // Game settings go to GameManager before GameDetails and
                                    // OnJoinRoom run, with the room name taken from the fee; for
                                    // example, a 100-diamond invite sets roomType to
                                    // "Professional".
                                    GameManager.Main.roomType =m_GetRoomName(diamond);
                                    GameManager.Main.gameType = game_type;
                                    GameManager.Main.gameMode = game_mode;

                                    Debug.Log("Game Type --->> " + GameManager.Main.gameType);
                                    Debug.Log("Game Mode --->> " + GameManager.Main.gameMode);
                                    RoomManager.Main.GameDetails(game_type, game_mode, GameManager.Main.roomType);

                                    RoomManager.Main.OnJoinRoom(response.roomId, response.roomTeamPlayerId.ToString(), response.team_id);

                                    // GangWars games wait in PvpWaitingPopup and every other mode
                                    // waits in TagTeamWaitingPopup, and both paths close the
                                    // notification screen.
                                    if (game_mode == GameMode.GangWars)
                                    {
                                        PopupFactory.Instance.Activate<PvpWaitingPopup>();

                                        ScreenFactory.Instance.Deactivate<NotificationScreen>();
                                    }
                                    else
                                    {
                                        PopupFactory.Instance.Activate<TagTeamWaitingPopup>();

                                        ScreenFactory.Instance.Deactivate<NotificationScreen>();
                                    }
                                }
                                else
                                {
                                    PopupFactory.Instance.Activate<RoomStartedPopup>();
                                }
                            });
                    }
                    else if (notification_type == TYPE_CLAN_MATCH_INVITE)
                    {
                        ServerCommunicator.Main.ClanAcceptRequest(userId, accessToken, clan_room_id, (ClanAcceptRequestResponse _response) =>
                        {
                            // A null reply is shown as a room that has already begun, and the
                            // notification screen stays open in both outcomes of this branch.
                            if (_response != null)
                            {
                                GameManager.Main.roomType=m_GetRoomName(diamond);
                                // The stored game type is fixed to Clan_Tag here, whatever type
                                // the notification carried.
                                GameManager.Main.gameType = GameType.Clan_Tag;
                                GameManager.Main.gameMode = game_mode;

                                RoomManager.Main.GameDetails(game_type,game_mode, GameManager.Main.roomType);

                                RoomManager.Main.OnClanStart(clan_room_id);
                                Debug.Log("******@@@@@@@***request accepted****@@@@@****");
                                PopupFactory.Instance.Activate<ClanChatManagePopup>();
                                PopupFactory.Instance.Activate<ChatClanPopup>();

                                // ClanGetDetails reads gameMode and gameType back from
                                // GameManager, so the assignments above must come before it.
                                ClanChatManagePopup.Instance.DisableButtons();
                                ClanChatManagePopup.Instance.onAcceptPushNotification(clan_room_id);
                            ClanChatManagePopup.Instance.ClanGetDetails(clan_room_id,
                               GameManager.Main.gameMode, GameManager.Main.gameType, GameManager.Main.friendlyBattleType);
                        }
                            else
                            {
                                PopupFactory.Instance.Activate<WarningPopup>();
                                WarningPopup._warning.DisplayErrorMsg("Oops!! the room has already begun", true);
                            }
                        });
                    }
                    else if (notification_type == TYPE_CLAN_INVITE)
                    {
                        ServerCommunicator.Main.ClanJoin(userId, accessToken, clan_id, (ClanJoinResponse _response) =>
                        {
                            if (_response != null)
                            {
                                // Joining records the clan on the active profile as a non-admin
                                // member before the clan popups open.
                                PlayerProfile.ActivePlayerProfile.Main.ClanId = clan_id;
                                PlayerProfile.ActivePlayerProfile.Main.IsClanAdmin = false;

                                PopupFactory.Instance.Activate<Clan.ClanChatManagePopup>();
                                PopupFactory.Instance.Activate<ChatClanPopup>();
                            
                                ScreenFactory.Instance.Deactivate<NotificationScreen>();
                            }
                            else
                            {
                                PopupFactory.Instance.Activate<WarningPopup>();
                                WarningPopup._warning.DisplayErrorMsg("You are already in another clan", true);
                            }
                        });
                    }
                }
                else
                {
                    string tMsg = "You don't have enough diamonds";
                    PopupFactory.Instance.Activate<WarningPopup>();
                    WarningPopup._warning.DisplayErrorMsg(tMsg, true);
                }
                
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                FacebookConfirmationPopup._instance.DisplayMsg("To play this game", 1);
            }
        }
        /// <summary>
        /// Maps a fee to a room name: 10, 50, 100, 500 and 1000 give Novice, SemiPro, Professional,
        /// WorldClass and Legendary, and any other amount returns string.Empty.
        /// </summary>
        private string m_GetRoomName(int pDiamond)
        {
            string tRommName = string.Empty;
            if (pDiamond == 10)
            {
                tRommName = "Novice";
            }
            else if (pDiamond == 50)
            {
                tRommName = "SemiPro";
            }
            else if (pDiamond == 100)
            {
                tRommName = "Professional";
            }
            else if (pDiamond == 500)
            {
                tRommName = "WorldClass";
            }
            else if (pDiamond == 1000)
            {
                tRommName = "Legendary";
            }
            return tRommName;
        }
        /// <summary>
        /// Must be called after Message and Time are set, because it copies them into the row's
        /// Text fields once and never refreshes them.
        /// </summary>
        public void ShowMessage()
        {
            message.text = Message;
            time.text = m_FormatTime(Time);
        }

        /// <summary>
        /// Turns a "yyyy-MM-dd hh:mm:ss tt" timestamp into a relative label. If it cannot be parsed,
        /// the raw text is returned.
        /// </summary>
        string m_FormatTime(string pTime)
        {
            string format = "yyyy-MM-dd hh:mm:ss tt";
            string Text = string.Empty;
            DateTime currentTime = DateTime.Now;
            DateTime parseTime=DateTime.Now;
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                parseTime = System.DateTime.ParseExact (pTime, format, provider);
                TimeSpan t = currentTime.Subtract(parseTime);
                // t.Days counts whole elapsed days, so a time 26 hours ago gives 1 and
                // "Yesterday", and a time 23 hours ago gives "Today" even if it fell on the
                // previous calendar day. A time more than a day in the future gives negative Days,
                // matches no branch and returns an empty string.
                if (t.Days == 0)
                {
                    // The AM/PM suffix is rebuilt from the input's second-to-last character, so
                    // input ending in "05:10:00 PM" gives a label ending in "05:10:00 PM".
                    Text = "Today " + parseTime.ToString("hh:mm:ss", provider) + " " + pTime[pTime.Length - 2]+"M";
                }
                else if(t.Days==1)
                {
                    Text = "Yesterday " + parseTime.ToString("hh:mm:ss", provider) + " " + pTime[pTime.Length - 2] + "M";
                }
                else if(t.Days>=2 && t.Days<30)
                {
                    Text = string.Empty + t.Days + " days ago";
                }
                else if(t.Days>=30)
                {
                    Text = "Months ago";
                }
                return Text;
            }
            catch (System.FormatException)
            {
                Debug.Log("Date parse error");
            }
            return pTime;
        }
    }
}
