/*
 * Screen that lists the user's notifications as rows built from prefabButton under ParentPanel.
 * Activate sends one GetNotification request with the stored userId and accessToken. The callback
 * destroys any existing rows, then creates one row per supported entry, fills its
 * NotificationHandler and records the row in _notificationGOList. Deactivate destroys and clears
 * the same list, so that list must hold every row this screen creates. Closing by button or back
 * key also requests an interstitial ad.
 */
using VelvoMex;
using Tellazo.UI;
using Tellazo.Communication.Server;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tellazo.Notification
{
    public class NotificationScreen : ScreenBase
    {
        /// <summary>
        /// These codes must match NotificationHandler's, which branches on the same values when a
        /// row is tapped; entries with any other code get no row.
        /// </summary>
        const int TYPE_ROOM_INVITE = 1;

        const int TYPE_CLAN_INVITE = 2;

        const int TYPE_CLAN_MATCH_INVITE = 3;
        /// <summary>
        /// Rank entries get a row that shows only message and time. Their notification_type stays
        /// at 0, so tapping one matches no branch in NotificationHandler.
        /// </summary>
        const int PLAYER_VS_PLAYER_RANK = 5;

        /// <summary>
        /// Sent as the notificationId on every request from this screen.
        /// </summary>
        const int NOTIFICATION_ID = 0;


        [SerializeField]
        Button closeBtn;

        [SerializeField]
        GameObject prefabButton;

        [SerializeField]
        RectTransform ParentPanel;

        [SerializeField]
        Scrollbar scrollBar;

        [SerializeField]
        Text notificationText;

        /// <summary>
        /// Holds every row this screen creates; rows are destroyed only through this list, both in
        /// Deactivate and at the start of each callback.
        /// </summary>
        private List<GameObject> _notificationGOList = new List<GameObject>();

        public override void Activate()
        {
            base.Activate();

            _GetNotification();
            // The scrollbar is set right after the request is sent, before any rows exist, because
            // the rows are added later in the callback.
            scrollBar.value = 1;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Destroying the rows on close means a reopened screen starts from an empty panel
            // until the new reply arrives.
            foreach (GameObject go in _notificationGOList)
            {
                Destroy(go);
            }
            _notificationGOList.Clear();
        }

        public override void OnBackKeyPressed()
        {
            base.OnBackKeyPressed();
            // The interstitial is requested before the screen is deactivated, while
            // OnCloseBtnClick does the same two steps in reverse order.
            AdManager.Instance.ShowInterstitial();
            ScreenFactory.Instance.Deactivate<NotificationScreen>();
        }


        void Awake()
        {
            closeBtn.onClick.AddListener(() => OnCloseBtnClick());
        }

        void OnDestroy()
        {
            closeBtn.onClick.RemoveAllListeners();
        }

        void _GetNotification()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            GetNotification(userId, accessToken, NOTIFICATION_ID);
        }

        /// <summary>
        /// Request's the Server to get the notification from the Server.
        /// </summary>
        /// <param name="userId">User identification</param>
        /// <param name="accessToken">Access token</param>
        /// <param name="notificationId">Notification identification</param>
        void GetNotification(int userId, string accessToken, int notificationId)
        {
            // lastPosition and offsetVector place only clan match and rank rows. Each such row is
            // created one unit above the previous one, for example (0,1,0) for the first and
            // (0,2,0) for the next, because SetParent with worldPositionStays false keeps the
            // spawn position as the local position.
            Vector3 lastPosition = new Vector3(0f, 0.0f, 0f);
            Vector3 offsetVector = new Vector3(0f, 1f, 0f);

            ServerCommunicator.Main.GetNotification(userId, accessToken, notificationId, 0, (InviteNotificationResponse _response) => {
                // A null response leaves the current rows and text untouched.
                if (_response!=null)
                {
                    // An answer that comes after the screen closed, or after a later request,
                    // replaces the rows instead of adding to them.
                    foreach (GameObject go in _notificationGOList)
                    {
                        Destroy(go);
                    }
                    _notificationGOList.Clear();
                    // With no entries, the panel shows a fixed message; otherwise the text is
                    // cleared so it does not sit over the rows.
                    if(_response.content.Count==0)
                    {
                        notificationText.text = "You do not have any new notifications!!";
                    }
                    else
                    {
                        notificationText.text = string.Empty;
                        for (int i = 0; i < _response.content.Count; i++)
                        {
                            if(_response.content[i].notification_type == TYPE_ROOM_INVITE)
                            {
                                var _notification = _response.content[i];
                                // Entries whose data.user_id equals the stored userId get no row.
                                // Clan invites and clan match invites use the same check, but rank
                                // entries do not.
                                if(_notification.data.user_id!=userId)
                                {
                                    GameObject _notificationGO;
                                     // Room and clan invite rows are created at the prefab's own
                                     // position and rely on SetParent for placement.
                                     _notificationGO = Instantiate(prefabButton);
                                    
                                    // SetParent with false keeps the prefab's local values
                                    // relative to ParentPanel, and the scale is then reset to one.
                                    _notificationGO.transform.SetParent(ParentPanel, false);
                                    _notificationGO.transform.localScale = new Vector3(1, 1f, 1f);

                                    NotificationHandler _notificationHandler = _notificationGO.GetComponent<NotificationHandler>();

                                    _notificationHandler.Message = _notification.message;
                                    _notificationHandler.Time = _notification.sent_on;
                                    _notificationHandler.teamId = _notification.data.team_id;
                                    _notificationHandler.roomId = _notification.data.room_id;

                                    // Raw integers are cast to the enums without checks:
                                    // data.game_type becomes GameType and data.room_type becomes
                                    // GameMode.
                                    _notificationHandler.game_type = (GameType)_notification.data.game_type;
                                    _notificationHandler.game_mode = (GameMode)_notification.data.room_type;
                                    _notificationHandler.notification_type = _notification.notification_type;
                                    // The fee is copied so that NotificationHandler can check the
                                    // player's balance and work out the room name on tap.
                                    _notificationHandler.diamond = _notification.data.diamond;

                                    _notificationHandler.ShowMessage();

                                    _notificationGOList.Add(_notificationGO);
                                }
                            }
                            else if (_response.content[i].notification_type == TYPE_CLAN_INVITE)
                            {
                                var _notification = _response.content[i];
                                if (_notification.data.user_id != userId)
                                {
                                    GameObject _notificationGO;
                                    _notificationGO = Instantiate(prefabButton);

                                    _notificationGO.transform.SetParent(ParentPanel, false);
                                    _notificationGO.transform.localScale = new Vector3(1, 1f, 1f);

                                    NotificationHandler _notificationHandler = _notificationGO.GetComponent<NotificationHandler>();

                                    _notificationHandler.Message = _notification.message;
                                    _notificationHandler.Time = _notification.sent_on;

                                    // Clan invites carry only clan_id, so room fields and diamond
                                    // keep their defaults and the tap's diamond check compares
                                    // against 0.
                                    _notificationHandler.clan_id = _notification.data.clan_id;
                                    _notificationHandler.notification_type = _notification.notification_type;

                                    _notificationHandler.ShowMessage();

                                    _notificationGOList.Add(_notificationGO);
                                }
                            }
                            else if (_response.content[i].notification_type == TYPE_CLAN_MATCH_INVITE)
                            {
                                Debug.Log(string.Empty + _response.content[i].GetType());
                                var _notification = _response.content[i];
                                if (_notification.data.user_id != userId)
                                {
                                    GameObject _notificationGO;
                                    _notificationGO = Instantiate(prefabButton, lastPosition + offsetVector, Quaternion.identity);

                                    _notificationGO.transform.SetParent(ParentPanel, false);
                                    _notificationGO.transform.localScale = new Vector3(1, 1f, 1f);

                                    NotificationHandler _notificationHandler = _notificationGO.GetComponent<NotificationHandler>();

                                    _notificationHandler.Message = _notification.message;
                                    _notificationHandler.Time = _notification.sent_on;

                                    _notificationHandler.game_mode = (GameMode)_notification.data.room_type;
                                    _notificationHandler.game_type = (GameType)_notification.data.game_type;
                                    // clan_room_id is the value NotificationHandler sends to
                                    // ClanAcceptRequest and OnClanStart.
                                    _notificationHandler.clan_room_id = _notification.data.clan_room_id;
                                    _notificationHandler.notification_type = _notification.notification_type;
                                    _notificationHandler.diamond = _notification.data.diamond;
                                    _notificationHandler.ShowMessage();
                                    _notificationGOList.Add(_notificationGO);
                                    // The next clan match or rank row is placed relative to this
                                    // local position.
                                    lastPosition = _notificationGO.transform.localPosition;

                                }
                            }
                            else if (_response.content[i].notification_type == PLAYER_VS_PLAYER_RANK)
                            {
                                Debug.Log(string.Empty + _response.content[i].GetType());
                                var _notification = _response.content[i];
                                
                                    GameObject _notificationGO;
                                    _notificationGO = Instantiate(prefabButton, lastPosition + offsetVector, Quaternion.identity);

                                    _notificationGO.transform.SetParent(ParentPanel, false);
                                    _notificationGO.transform.localScale = new Vector3(1, 1f, 1f);

                                    NotificationHandler _notificationHandler = _notificationGO.GetComponent<NotificationHandler>();

                                    _notificationHandler.Message = _notification.message;
                                    _notificationHandler.Time = _notification.sent_on;

                                    _notificationHandler.ShowMessage();
                                    _notificationGOList.Add(_notificationGO);
                                    lastPosition = _notificationGO.transform.localPosition;
                                
                                
                            }


                        }
                    }
                    
                }
            });
        }
        

        void OnCloseBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            // The click sound plays before the screen is deactivated, and the interstitial is
            // requested last.
            ScreenFactory.Instance.Deactivate<NotificationScreen>();
            AdManager.Instance.ShowInterstitial();
        }
    }
}
