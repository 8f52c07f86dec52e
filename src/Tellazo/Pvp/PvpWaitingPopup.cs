/*
 * Shows the waiting room for a PvP match and lists the user's friends as invite rows. Activate
 * starts a chain of room-detail polls: each answer sets the countdown once, fills the name labels
 * and starts the next poll while the popup is active and not leaving. When the reported room
 * status is no longer 6, the last stored details go to RoomManager and the GamePlay scene loads.
 * Ids of other players seen in the room are kept, so their friend rows are hidden whichever of the
 * two answers arrives first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tellazo.Communication.Server;
using Tellazo.UI;
using VelvoMex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Tellazo.Pvp
{
    public class PvpWaitingPopup : PopupBase
    {

        /// <summary>
        /// Static, so one countdown is shared by every PvpWaitingPopup instance. It is set from the
        /// first positive time_remaining answer and decreased in Update.
        /// </summary>
        private static float timer;
        [SerializeField] private Text timerText;
        [SerializeField] private Text _messageText;
        [SerializeField] private Button leaveGame;
        /// <summary>
        /// Becomes true once the friend rows are built, which blocks rebuilding on later answers.
        /// Deactivate and a completed leave reset it.
        /// </summary>
        bool shownOnce = false;
        /// <summary>
        /// Cleared on Activate and set by the leave button. A details answer that arrives after it
        /// is set starts no further poll.
        /// </summary>
        bool _leaving;
        /// <summary>
        /// Stays true until an answer yields a positive remaining time, so later polls do not
        /// restart a countdown that is already running.
        /// </summary>
        private bool _timerPending;

        [SerializeField] public GameObject friendlistPrefab;
        [SerializeField] public GameObject ParentPanel;
        [SerializeField] private Scrollbar _scrollBar;
        /// <summary>
        /// Holds the rows instantiated during the current activation. HideFriendInRoom scans them,
        /// and Deactivate destroys them.
        /// </summary>
        List<GameObject> FriendGOList = new List<GameObject>();

        [SerializeField] private List<Text> _playerName;
        private RoomDetailResponse _roomDetailsResponse;
        private UserGetFriendListResponse _userGetFriendsResponse;
        /// <summary>
        /// Ids of other users seen as type-1 room players, each stored once. It is kept so that
        /// rows built later can still be hidden.
        /// </summary>
        List<int> _playerUserId = new List<int>();
        [SerializeField] private GameObject BlurImage;

        private static bool timeStarted = true;

        /// <summary>
        /// Resets the per-activation flags, starts the first status-6 poll and requests the friend
        /// list. The scrollbar is set back to 1 each time the popup opens.
        /// </summary>
        public override void Activate()
        {
            AdManager.Instance.DestroyBanner();
            base.Activate();
            _leaving = false;
            m_GetDetail();
            _timerPending = true;
            _scrollBar.value = 1f;
            FriendListDisplay();
        }

        /// <summary>
        /// Destroying the rows and clearing both lists and shownOnce means the next Activate
        /// rebuilds the friend list from a fresh answer.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            StopCoroutine("m_RoomGetDetails");
            foreach(GameObject friendRow in FriendGOList)
            {
                Destroy(friendRow);
            }
            FriendGOList.Clear();
            _playerUserId.Clear();
            shownOnce = false;
        }

        /// <summary>
        /// An empty override, so the back key does nothing while waiting. Only the leave button
        /// takes the user out.
        /// </summary>
        public override void OnBackKeyPressed()
        {
         
        }

        private void OnEnable()
        {
            // Subscribed only while the component is enabled; OnDisable removes the handler, so a
            // disabled popup ignores connection changes.
            ConnectivityChecker.ConnectionStatusChange += HandleConnectionStatusChangeDelegate;
        }

        private void OnDisable()
        {
            ConnectivityChecker.ConnectionStatusChange -= HandleConnectionStatusChangeDelegate;
        }

        private void Awake()
        {
            leaveGame.onClick.AddListener(() => { OnLeaveGame(); });
        }

        void Destroy()
        {
            leaveGame.onClick.RemoveAllListeners();
        }

        void Update()
        {
            if (timeStarted)
                timer -= Time.deltaTime;
        }

        void OnGUI()
        {
            // Example: with timer at 150.7, minutes is 2 and secs is floor(30.7) = 30, which gives
            // "2:30". At zero or below, the label stays "00:00". While the countdown is positive,
            // Time.timeScale is forced to 1 on every GUI pass.
            if (timer > 0)
            {
                int minutes = Mathf.FloorToInt(timer / 60f);
                int secs = Mathf.FloorToInt(timer - minutes * 60);
                string TimeString = string.Format("{0:0}:{1:00}", minutes, secs);
                timerText.text = TimeString;
                Time.timeScale = 1;

            }
            else
            {
                timerText.text = "00:00";
            }
        }

        /// <summary>
        /// Parses an "HH:mm:ss" string with the invariant culture and returns that time of day in
        /// seconds; for example, "00:02:30" gives 150. A string in any other format falls back to
        /// 60 seconds.
        /// </summary>
        int ParseTime(string pTime)
        {
            string format = "HH:mm:ss";
            DateTime datetime = DateTime.Now;
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;

            try
            {
                datetime = DateTime.ParseExact(pTime, format, provider);
                return (int)datetime.TimeOfDay.TotalSeconds;
            }
            catch (FormatException)
            {
                return 60;
            }
        }

        private void HandleConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus)
        {
            if (eStatus == eInternetConnectionStatus.kSlow)
                Debug.Log("slow connection ");
            else if (eStatus == eInternetConnectionStatus.kDisconnected)
            {
                Debug.Log("Internet Disconnected");
            }
            else if (eStatus == eInternetConnectionStatus.kConnected)
            {
                // On reconnection, a new status-6 poll is started so the labels and countdown can
                // catch up.
                m_GetDetail();
            }
        }

        void m_GetDetail()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            // 6 is the status the poll treats as still waiting, so the first call always requests
            // details rather than starting the game.
            int roomStatus = 6;
            StartCoroutine(m_RoomGetDetails(userId, accessToken, RoomManager.Main.SessionInitData.RoomId, roomStatus));
        }

        /// <summary>
        /// With status 6, it requests details, and the answer either ends the chain or starts a new
        /// call with the status it reports. Any other status runs the start branch. That branch
        /// reads _roomDetailsResponse, which an earlier status-6 answer stored, so it is only
        /// reached from a callback.
        /// </summary>
        IEnumerator m_RoomGetDetails(int userId, string accessToken, int roomId, int status)
        {
            AdManager.Instance.DestroyBanner();
            if (status == 6)
            {
                ServerCommunicator.Main.RoomGetDetails(userId, accessToken, roomId, delegate (RoomDetailResponse getRoomDetailResponse)
                {
                    if (_timerPending)
                    {
                        // The countdown is taken from the server only until it is positive. A zero
                        // result keeps _timerPending set, so the next answer tries again.
                        timer = ParseTime(getRoomDetailResponse.room_detail.time_remaining);
                        if (timer > 0)
                            _timerPending = false;
                    }
                    _roomDetailsResponse = getRoomDetailResponse;

                    // Only the first Count-2 room players get a label; with four entries, indexes
                    // 0 and 1 are filled. _playerName must hold at least that many Texts.
                    for (int i = 0; i < getRoomDetailResponse.room_players.Count-2; i++)
                    {
                        // Type 2 shows a grey placeholder, and type 1 shows the name in orange.
                        // Any other type leaves that label as it was.
                        if(getRoomDetailResponse.room_players[i].type == 2)
                        {
                            _playerName[i].color = new Color(126f/255f,126f/255f,126f/255f,1);
                            _playerName[i].text = "Waiting for players to join..";
                        }
                        else if(getRoomDetailResponse.room_players[i].type == 1)
                        {
                            _playerName[i].color = new Color(223f / 255f, 128f / 255f, 52f / 255f, 1);
                            _playerName[i].text = getRoomDetailResponse.room_players[i].user_name;
                            // The local user is skipped. Both branches add an unseen id once and
                            // hide its friend row; the first only avoids Contains on an empty
                            // list.
                            if(PlayerPrefs.GetInt("userId") != getRoomDetailResponse.room_players[i].user_id)
                            {
                                if (_playerUserId.Count == 0)
                                {
                                    _playerUserId.Add(getRoomDetailResponse.room_players[i].user_id);
                                    HideFriendInRoom(getRoomDetailResponse.room_players[i].user_id);
                                }
                                else if(!_playerUserId.Contains(getRoomDetailResponse.room_players[i].user_id))
                                {
                                    _playerUserId.Add(getRoomDetailResponse.room_players[i].user_id);
                                    HideFriendInRoom(getRoomDetailResponse.room_players[i].user_id);
                                }
                            }
                        }
                    }

                    // A deactivated popup or a pressed leave ends the chain here. Otherwise the
                    // next request goes out at once with the status just received.
                    if (!IsActive || _leaving)
                        return;

                    StartCoroutine(m_RoomGetDetails(userId, accessToken, roomId, getRoomDetailResponse.room_detail.room_status));
                });
            }
            else
            {
                // If already started
                // Show the texts
                for (int i = 0; i < _roomDetailsResponse.room_players.Count-2; i++)
                {
                    _playerName[i].color = new Color(223f / 255f, 128f / 255f, 52f / 255f, 1);
                    _playerName[i].text = _roomDetailsResponse.room_players[i].user_name;
                }

                // Treasure and players are handed to RoomManager before LoadScene, so the session
                // data is in place when GamePlay starts.
                RoomManager.Main.SessionInitData.treasure = _roomDetailsResponse.treasure;
                RoomManager.Main.OnGetRoomDetail(_roomDetailsResponse.room_players);
                FindObjectOfType<AudioManager>().StopSound("MainAudio");
                AdManager.Instance.DestroyBanner();
                SceneManager.LoadScene("GamePlay");
            }
            // This wait starts after the request or scene load has been issued. It does not space
            // out polls, because the next poll is started from the answer handler.
            yield return new WaitForSeconds(3f);

        }

        private void OnLeaveGame()
        {
            StopCoroutine("m_RoomGetDetails");
            // The poll's request is out before its coroutine yields, so its answer checks this.
            _leaving = true;
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            AdManager.Instance.ShowBanner();
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            // The popup stays open until the server answers. The callback then clears shownOnce,
            // closes this popup and shows the main menu.
            ServerCommunicator.Main.RoomLeave(userId, accessToken, RoomManager.Main.SessionInitData.RoomId, delegate (RoomLeaveResponse response)
            {
                shownOnce = false;
                PopupFactory.Instance.Deactivate<PvpWaitingPopup>();
                ScreenFactory.Instance.Activate<MainMenuScreen>();
            });
        }

        public void FriendListDisplay()
        {
            _messageText.text = string.Empty;
            Vector3 lastPosition = new Vector3(0f,0f,0);
            Vector3 offsetVector = new Vector3(0.0f, 1f, 0);
            // Only users whose isFacebookUser pref is 1 request friends; others get the login
            // message. A null response builds nothing and leaves the message empty.
            if (PlayerPrefs.GetInt("isFacebookUser") == 1)
            {
                ServerCommunicator.Main.UserGetFriendsList(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), delegate (UserGetFriendListResponse response)
                {
                    if (response != null)
                    {
                        if (response.friend_list.Count == 0)
                        {
                            _messageText.text = "You do not have any Friends right now!!";
                        }
                        else
                        {
                            _messageText.text = string.Empty;
                            _userGetFriendsResponse = response;
                            // Guards against building the list twice in one activation, for
                            // example if a second friend-list answer arrives.
                            if (shownOnce == false)
                            {
                                for (int i = 0; i < _userGetFriendsResponse.friend_list.Count; i++)
                                {
                                    // Each row is created one unit above the previous row's
                                    // position. SetParent with worldPositionStays false then keeps
                                    // those values as local coordinates under ParentPanel, and
                                    // lastPosition reads the row's resulting world position.
                                    GameObject roomInviteFriendListObject = Instantiate(friendlistPrefab, lastPosition + offsetVector, Quaternion.identity);
                                    roomInviteFriendListObject.transform.SetParent(ParentPanel.transform, false);
                                    roomInviteFriendListObject.transform.localScale = new Vector3(1f, 1f, 1f);
                                    roomInviteFriendListObject.GetComponent<RoomInviteFriendListPrefab>().FriendList(_userGetFriendsResponse.friend_list[i].friend_user_id, _userGetFriendsResponse.friend_list[i].name, _userGetFriendsResponse.friend_list[i].profile_picture);
                                    FriendGOList.Add(roomInviteFriendListObject);
                                    shownOnce = true;
                                    lastPosition = roomInviteFriendListObject.transform.position;
                                }
                                // Polls that answered before this list arrived had no rows to
                                // hide, so every player recorded so far is hidden now.
                                _playerUserId.ForEach(HideFriendInRoom);
                            }
                        }
                    }
                });
            }
            else
            {
                _messageText.text = "To invite friends,  you need to be logged into Facebook ";
            }
        }

        /// <summary>
        /// Matching rows are deactivated, not removed, so they stay in FriendGOList and are
        /// destroyed on Deactivate. The row's friendId goes through Convert.ToInt32 before the
        /// comparison.
        /// </summary>
        private void HideFriendInRoom(int pUserId)
        {
            foreach (GameObject friendRow in FriendGOList)
            {
                var roomInviteFriendList = friendRow.GetComponent<RoomInviteFriendListPrefab>();
                int friendUserId = Convert.ToInt32(roomInviteFriendList.friendId);
                if (friendUserId == pUserId)
                {
                    friendRow.SetActive(false);
                }
            }
        }
    }
}
