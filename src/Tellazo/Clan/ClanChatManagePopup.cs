/*
 * Runs the clan chat panel. On activation it requests a chat socket connection and loads the
 * clan's details and message history from the server, then keeps a list of at most fifty message
 * objects under ParentPanel that socket events add to, update or remove. Clan details decide
 * whether the owner's manage button or the leave button shows, and which battle sizes member count
 * unlocks. While the local player has an open match request, DisableButtons locks navigation and
 * other players' requests, and EnableButtons undoes it. ClanGetDetails starts a once-per-second
 * polling coroutine that loads the gameplay scene when the server returns status 7.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.UI;
using TheNextFlow.UnityPlugins;

namespace Tellazo.Clan
{
    public class ClanChatManagePopup : PopupBase
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance, giving other code a static handle
        /// to this popup.
        /// </summary>
        public static ClanChatManagePopup Instance;
        [SerializeField] private Button leaveClanButton;
        [SerializeField] private Button manageButton;
        [SerializeField] private Button backButton;
        [SerializeField] private Button OnevsOne;
        [SerializeField] private Button TwovsTwo;
        [SerializeField] private Button FourvsFour;
        [SerializeField] private Text clanName;
        [SerializeField] private Text memberCount;

        [SerializeField] private GameObject ClanMemberChatPrefab;
        [SerializeField] private GameObject LocalUserChatPrefab;
        [SerializeField] private GameObject ClanMemberMatchRequestPrefab;
        [SerializeField] private GameObject LocalUserMatchRequestPrefab;
        [SerializeField] private RectTransform ParentPanel;
        [SerializeField] private InputField ChatInputField;
        [SerializeField] private Button SendButton;
        [SerializeField] private Scrollbar _scrollBar;
        /// <summary>
        /// True while the local player has a pending match request. It is set by DisableButtons and
        /// by history loading when an own request is found, and cleared by EnableButtons.
        /// </summary>
        [HideInInspector]
        public bool IsMatchRequested;

        /// <summary>
        /// Message objects in the order they were added. It is nulled on disable, deactivate and
        /// leave, and recreated only in m_getChatHistory, so it exists again only after Activate
        /// loads history.
        /// </summary>
        private List<GameObject> ChatMessages = new List<GameObject>();

        private ClanRequestDetailResponse _clanDetailResponse;
        /// <summary>
        /// Handle of the first polling coroutine started by ClanGetDetails; later passes started
        /// from the response callback are not stored here.
        /// </summary>
        private Coroutine _requestCoroutine;
        /// <summary>
        /// Cap on kept message objects. With 50 kept, adding one first destroys and drops the
        /// oldest, so after the 51st arrival the list holds arrivals 2 to 51.
        /// </summary>
        private int _chatLimit = 50;
        /// <summary>
        /// Room id of the local player's own match request, set through RequestedClan. A type 3
        /// removal of that id re-enables the controls.
        /// </summary>
        private int RequestedClanRoomId;
        AndroidJavaObject currentActivity;
        AndroidJavaClass UnityPlayer;
        AndroidJavaObject context;

        [SerializeField] GameObject BlurImage;
        EventTrigger.Entry entry;
        void Awake()
        {
            Instance = this;
            ChatInputField.onValueChanged.AddListener(m_OnChatInputFieldChanged);
            leaveClanButton.onClick.AddListener(() => OnLeaveClanBtnClick());
            manageButton.onClick.AddListener(() => OnManageBtnClick());
            backButton.onClick.AddListener(() => OnBackBtnClick());
            SendButton.onClick.AddListener(() => OnSendBtnClick());
        }

        /// <summary>
        /// Enables Send only when the text holds at least one non-whitespace character, so empty or
        /// all-space input cannot be sent. At 500 characters or more it only shows a toast; nothing
        /// here shortens the text.
        /// </summary>
        private void m_OnChatInputFieldChanged(string pChatMsg)
        {
            if(pChatMsg!=" " && !string.IsNullOrEmpty(pChatMsg) && pChatMsg.Trim().Length!=0)
            {
                SendButton.interactable = true;
            }
            else
            {
                SendButton.interactable=false;
            }
            if (pChatMsg.Length >= 500)
            {
                AndroidNativePopups.OpenToast("Character limit has exceeded", AndroidNativePopups.ToastDuration.Short);
            }
        }
        void OnSendBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton"); 
            int pClanId = ActivePlayerProfile.Main.ClanId;
            int pUserId = PlayerPrefs.GetInt("userId");
            string pUserName = ActivePlayerProfile.Main.PlayerName;
            string pMsg = ChatInputField.text;
            // Nothing is added to the list here. Local messages are rendered only through the
            // socket handler, which picks the local prefab when the event's userId matches.
            SocketServerManager.GetInstance.EmitNewMessage(pClanId, pUserId, pUserName, pMsg);
            // Setting text raises onValueChanged with an empty string, which turns the Send button
            // off again.
            ChatInputField.text = string.Empty;
        }

        private void OnEnable()
        {
            // The connected handler joins the clan chat room, so it has to be subscribed before
            // the connection Activate requests completes; otherwise that connection never joins
            // the room.
            SocketServerManager.GetInstance.OnConnectedToSocketServer += SocketServerManager_GetInstance_OnConnectedToSocketServer;
            SocketServerManager.GetInstance.OnChatResponse += SocketServerManager_GetInstance_OnChatResponse;
        }

        /// <summary>
        /// Dispatches on messageType: 1 is chat text, 2 a match request, 3 removes a message, 4 and
        /// 5 update a message's player count, and 6 reloads clan details. Any other value is
        /// ignored.
        /// </summary>
        private void SocketServerManager_GetInstance_OnChatResponse(ChatMessageResponse pChatMessageResponse)
        {
            if (pChatMessageResponse.messageType.Equals(1))
            {
                FindObjectOfType<AudioManager>().PlaySound("ChatMessage");
                // The sender counts as local when userId equals the stored userId preference,
                // which selects the local-user prefab.
                if (pChatMessageResponse.userId == PlayerPrefs.GetInt("userId"))
                {
                    GameObject chatObject = Instantiate(LocalUserChatPrefab, ParentPanel);
                    IMessage chatMsgTxt = chatObject.GetComponent<IMessage>();
                    m_CreateChatMessage_socket(chatMsgTxt, pChatMessageResponse);

                    // Trims before adding: with 50 kept, the oldest object is destroyed and
                    // removed, so the list stays at 50.
                    if (ChatMessages.Count >= _chatLimit)
                    {
                        Destroy(ChatMessages[0]);
                        ChatMessages.Remove(ChatMessages[0]);
                    }
                    ChatMessages.Add(chatObject);
                }
                else
                {
                    GameObject chatObject = Instantiate(ClanMemberChatPrefab, ParentPanel);
                    IMessage chatMsgTxt = chatObject.GetComponent<IMessage>();
                    m_CreateChatMessage_socket(chatMsgTxt, pChatMessageResponse);

                    if (ChatMessages.Count >= _chatLimit)
                    {
                        Destroy(ChatMessages[0]);
                        ChatMessages.Remove(ChatMessages[0]);
                    }
                    ChatMessages.Add(chatObject);

                }
            }
            else if (pChatMessageResponse.messageType.Equals(2))
            {
                FindObjectOfType<AudioManager>().PlaySound("ChatBattleRequest");
                if (pChatMessageResponse.userId == PlayerPrefs.GetInt("userId"))
                {//local user
                    GameObject chatObject = Instantiate(LocalUserMatchRequestPrefab, ParentPanel);
                    IMessage chatMsgTxt = chatObject.GetComponent<IMessage>();
                    m_CreateChatMessage_socket(chatMsgTxt, pChatMessageResponse);

                    if (ChatMessages.Count >= _chatLimit)
                    {
                        Destroy(ChatMessages[0]);
                        ChatMessages.Remove(ChatMessages[0]);
                    }
                    // Runs before the new request is added. DisableButtons skips own requests
                    // anyway, and it sets IsMatchRequested for requests that arrive later.
                    DisableButtons();
                    ChatMessages.Add(chatObject);
                }
                else
                {//somebody else
                    GameObject chatObject = Instantiate(ClanMemberMatchRequestPrefab, ParentPanel);
                    IMessage chatMsgTxt = chatObject.GetComponent<IMessage>();
                    m_CreateChatMessage_socket(chatMsgTxt, pChatMessageResponse);
                    if (ChatMessages.Count >= _chatLimit)
                    {
                        Destroy(ChatMessages[0]);
                        ChatMessages.Remove(ChatMessages[0]);
                    }
                    // A request that arrives while the local player already has one gets its
                    // accept control disabled here, because DisableButtons only touched objects
                    // that existed when it ran.
                    if (IsMatchRequested)
                    {
                        ChatMessageBase request = (ChatMessageBase)chatMsgTxt;
                        request.AcceptCancelButton.interactable = false;
                    }
                    ChatMessages.Add(chatObject);
                }
            }
            else if (pChatMessageResponse.messageType.Equals(4))
            {
                // Types 4 and 5 both copy the new player count to every message with a matching
                // id. They differ only in the flag passed to UpdateMessage.
                foreach (var item in ChatMessages)
                {
                    IMessage IMsg = item.GetComponent<IMessage>();
                    if (IMsg.MessageId.Equals(pChatMessageResponse.messageId))
                    {
                        IMsg.playerCount = Convert.ToInt32(pChatMessageResponse.playerCount);
                        IMsg.UpdateMessage(false);
                    }
                }
            }
            else if (pChatMessageResponse.messageType.Equals(3))
            {
                // Removes the first message whose id matches. The break ends the loop right after
                // List.Remove, so the shifted indices are never read.
                for (int i = 0; i < ChatMessages.Count; i++)
                {
                    IMessage msg = ChatMessages[i].gameObject.GetComponent<IMessage>();
                    if (msg.MessageId.Equals(pChatMessageResponse.messageId))
                    {
                        Destroy(ChatMessages[i].gameObject);
                        ChatMessages.Remove(ChatMessages[i]);
                        // Only removing the local player's own requested room re-enables the
                        // controls.
                        if (IsMatchRequested && RequestedClanRoomId == pChatMessageResponse.messageId)
                        {
                            EnableButtons();
                        }
                        break;

                    }
                }
            }
            else if (pChatMessageResponse.messageType.Equals(5))
            {
                foreach (var item in ChatMessages)
                {
                    IMessage IMsg = item.GetComponent<IMessage>();
                    if (IMsg.MessageId.Equals(pChatMessageResponse.messageId))
                    {
                        IMsg.playerCount = Convert.ToInt32(pChatMessageResponse.playerCount);
                        IMsg.UpdateMessage(true);
                    }
                }
            }
            else if (pChatMessageResponse.messageType.Equals(6))
            {
                // A type 6 event only refreshes the header and battle-size buttons; no message
                // object is created for it.
                m_clanDetails();
            }
        }

        /// <summary>
        /// Copies a socket event onto a freshly instantiated message and calls ShowMesage last,
        /// after every field is set. Fields pass through Convert.ToInt32 before the enum casts, so
        /// a value that cannot convert throws and the message is never shown.
        /// </summary>
        private void m_CreateChatMessage_socket(IMessage pMsg, ChatMessageResponse pResponse)
        {
            pMsg.MessageId = pResponse.messageId;
            pMsg.MessageType = (ClanChatMessageType)pResponse.messageType;
            pMsg.Time = m_FormatTime(pResponse.sentOn);
            pMsg.UserId = pResponse.userId;
            if (pResponse.userId == PlayerPrefs.GetInt("userId"))
            {
                pMsg.UserName = "You";
            }
            else
            {
                pMsg.UserName = pResponse.userName;
            }
            pMsg.ChatMessage = pResponse.message;
            pMsg.clanMatchType = (BattleType)Convert.ToInt32(pResponse.clanMatchType);
            pMsg.fiendlyBattleType = (FriendlyBattleType)Convert.ToInt32(pResponse.friendlyBattileType);
            pMsg.diamond = Convert.ToInt32(pResponse.diamond);
            pMsg.playerCount = Convert.ToInt32(pResponse.playerCount);
            pMsg.gameMode = (GameMode)Convert.ToInt32(pResponse.roomType);
            pMsg.ShowMesage();
        }

        private void SocketServerManager_GetInstance_OnConnectedToSocketServer()
        {
            Debug.Log("Connected to socket");
            // Joins the chat room of the player's current clan id each time the socket reports a
            // connection.
            SocketServerManager.GetInstance.EmitJoinChatRoom(PlayerProfile.ActivePlayerProfile.Main.ClanId);
        }

        /// <summary>
        /// Undoes OnEnable's subscriptions, drops the socket connection and clears the chat panel,
        /// so reopening starts with an empty panel and a new connection.
        /// </summary>
        private void OnDisable()
        {
            SocketServerManager.GetInstance.OnConnectedToSocketServer -= SocketServerManager_GetInstance_OnConnectedToSocketServer;
            SocketServerManager.GetInstance.OnChatResponse -= SocketServerManager_GetInstance_OnChatResponse;
            SocketServerManager.GetInstance.DisconnectSocket();
            if (ParentPanel.childCount > 0)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed during
                // the loop and every child is removed.
                for (int i = 0; i < ParentPanel.childCount; i++)
                {
                    Destroy(ParentPanel.GetChild(i).gameObject);
                }
            }

            ChatMessages = null;
        }

        /// <summary>
        /// m_getChatHistory synchronously recreates the message list that Deactivate and OnDisable
        /// set to null.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            // Resets the scrollbar to value 1, one end of its range, each time the popup opens.
            _scrollBar.value = 1;
            SocketServerManager.GetInstance.ConnectToSocket(ConnectSocketType.Chat);
            m_clanDetails();
            m_getChatHistory();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            ChatMessages = null;
        }

        /// <summary>
        /// Also closes the manage popup, so a back press leaves none of the three clan popups open.
        /// </summary>
        public override void OnBackKeyPressed()
        {
            base.OnBackKeyPressed();
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
            PopupFactory.Instance.Deactivate<ManageClanPopup>();
        }

        private void Destroy()
        {
            leaveClanButton.onClick.RemoveAllListeners();
            manageButton.onClick.RemoveAllListeners();
            backButton.onClick.RemoveAllListeners();
            if (ParentPanel.childCount > 0)
            {
                for (int i = 0; i < ParentPanel.childCount; i++)
                {
                    Destroy(ParentPanel.GetChild(i).gameObject);
                }
            }
            ChatMessages = null;
        }
        /// <summary>
        /// Requests the clan's details and applies them when the callback runs: the owner sees
        /// Manage and not Leave, other members see the reverse, and battle sizes unlock by member
        /// count.
        /// </summary>
        private void m_clanDetails()
        {
            int pUserId = PlayerPrefs.GetInt("userId");
            string pAccToken = PlayerPrefs.GetString("accessToken");
            int pClanId = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.ClanGetDetail(pUserId, pAccToken, pClanId, (response) =>
            {
                if (response.clan_detail.owner_user_id == pUserId)
                {
                    leaveClanButton.gameObject.SetActive(false);
                    manageButton.gameObject.SetActive(true);
                }
                else
                {
                    leaveClanButton.gameObject.SetActive(true);
                    manageButton.gameObject.SetActive(false);
                }
                // Member thresholds: under 2 unlocks none, 2 to 3 only 1v1, 4 to 7 adds 2v2, and 8
                // or more adds 4v4. A clan of 5 gets 1v1 and 2v2 but not 4v4.
                if (response.clan_detail.total_member < 2)
                {
                    OnevsOne.interactable = false;
                    TwovsTwo.interactable = false;
                    FourvsFour.interactable = false;
                }
                else if (response.clan_detail.total_member <= 3)
                {
                    OnevsOne.interactable = true;
                    TwovsTwo.interactable = false;
                    FourvsFour.interactable = false;
                }
                else if (response.clan_detail.total_member >= 4 && response.clan_detail.total_member <= 7)
                {
                    OnevsOne.interactable = true;
                    TwovsTwo.interactable = true;
                    FourvsFour.interactable = false;
                }
                else if (response.clan_detail.total_member >= 8)
                {
                    OnevsOne.interactable = true;
                    TwovsTwo.interactable = true;
                    FourvsFour.interactable = true;
                }
                clanName.text = response.clan_detail.title;
                memberCount.text = response.clan_detail.total_member.ToString();
            });

        }

        /// <summary>
        /// On a non-null response, returns to the clan page and top five list, closes the chat
        /// popups, sets ClanId to 0 and clears the panel. A null response leaves everything as it
        /// was.
        /// </summary>
        private void OnLeaveClanBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            int pUserId = PlayerPrefs.GetInt("userId");
            string pAccToken = PlayerPrefs.GetString("accessToken");
            int pClanId = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.ClanLeave(pUserId, pAccToken, pClanId, (response) =>
            {
                if (response != null)
                {
                    PopupFactory.Instance.Activate<ClanPagePopup>();
                    PopupFactory.Instance.Activate<Top5ClanPopup>();
                    PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
                    PopupFactory.Instance.Deactivate<ChatClanPopup>();

                    ActivePlayerProfile.Main.ClanId = 0;
                    clanName.text = null;
                    memberCount.text = null;
                    if (ParentPanel.childCount > 0)
                    {
                        for (int i = 0; i < ParentPanel.childCount; i++)
                        {
                            Destroy(ParentPanel.GetChild(i).gameObject);
                        }
                    }
                    ChatMessages = null;
                }
            });
        }

        /// <summary>
        /// Opens the management popup and closes only the battle-size popup; this chat popup stays
        /// active.
        /// </summary>
        private void OnManageBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            PopupFactory.Instance.Activate<ManageClanPopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
        }

        private void OnBackBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
            PopupFactory.Instance.Deactivate<ManageClanPopup>();
            ScreenFactory.Instance.Activate<MainMenuScreen>();
        }
        /// <summary>
        /// The list is recreated before the request, so socket events that arrive while history
        /// loads have a list to add to.
        /// </summary>
        private void m_getChatHistory()
        {
            ChatMessages = new List<GameObject>();

            int pUserId = PlayerPrefs.GetInt("userId");
            string pAccToken = PlayerPrefs.GetString("accessToken");
            int pClanId = ActivePlayerProfile.Main.ClanId;
            ServerCommunicator.Main.GetChatHistory(pUserId, pAccToken, pClanId, (chatHistoryResponse) =>
            {
                if (chatHistoryResponse != null)
                {
                    if (chatHistoryResponse.chat_messages.Count > 0)
                    {
                        // Walks the history from the last entry to the first, so the last entry is
                        // instantiated first and becomes ParentPanel's first child. Type 6 entries
                        // are skipped because m_CreateChatMessage only builds types 1 and 2.
                        for (int i = chatHistoryResponse.chat_messages.Count - 1; i >= 0; i--)
                        {
                            if (!chatHistoryResponse.chat_messages[i].type.Equals(6))
                            {
                                m_CreateChatMessage(chatHistoryResponse.chat_messages[i]);

                            }
                        }
                        // An own request found in history has set IsMatchRequested, so the locked
                        // state is restored once all history objects exist.
                        if (IsMatchRequested)
                        {
                            DisableButtons();
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Builds one history message. The prefab is chosen by type (1 for chat, 2 for a match
        /// request) and by whether user_id is the local user. An own match request also sets
        /// IsMatchRequested.
        /// </summary>
        private void m_CreateChatMessage(ChatMessages pChat)
        {
            GameObject _chatObject = null;
            if (pChat.type.Equals(1))
            {
                if (pChat.user_id == PlayerPrefs.GetInt("userId"))
                {
                    _chatObject = Instantiate(LocalUserChatPrefab, ParentPanel);
                }
                else
                {
                    _chatObject = Instantiate(ClanMemberChatPrefab, ParentPanel);
                }
            }
            else if (pChat.type.Equals(2))
            {
                if (pChat.user_id == PlayerPrefs.GetInt("userId"))
                {
                    _chatObject = Instantiate(LocalUserMatchRequestPrefab, ParentPanel);
                    IsMatchRequested = true;
                }
                else
                {
                    _chatObject = Instantiate(ClanMemberMatchRequestPrefab, ParentPanel);
                }
            }
            IMessage chatMsgTxt = _chatObject.GetComponent<IMessage>();
            chatMsgTxt.MessageId = pChat.message_id;
            chatMsgTxt.MessageType = (ClanChatMessageType)pChat.type;
            chatMsgTxt.Time = m_FormatTime(pChat.sent_on);
            chatMsgTxt.UserId = pChat.user_id;
            if (pChat.user_id == PlayerPrefs.GetInt("userId"))
            {
                chatMsgTxt.UserName = "You";
            }
            else
            {
                chatMsgTxt.UserName = pChat.user_name;
            }
            chatMsgTxt.ChatMessage = pChat.message;
            chatMsgTxt.clanMatchType = (BattleType)Convert.ToInt32(pChat.data.clan_match_type);
            chatMsgTxt.fiendlyBattleType = (FriendlyBattleType)Convert.ToInt32(pChat.data.friendly_battle_type);
            chatMsgTxt.diamond = Convert.ToInt32(pChat.data.diamond);
            chatMsgTxt.playerCount = Convert.ToInt32(pChat.data.player_count);
            chatMsgTxt.gameMode = (GameMode)Convert.ToInt32(pChat.data.room_type);
            // The same 50-object cap as for live messages applies. Because history is walked
            // backwards, a history of 80 entries keeps only the objects for response entries 0 to
            // 49.
            if (ChatMessages.Count >= _chatLimit)
            {
                Destroy(ChatMessages[0]);
                ChatMessages.Remove(ChatMessages[0]);
            }
            ChatMessages.Add(_chatObject);

            chatMsgTxt.ShowMesage();
        }
        /// <summary>
        /// Starts polling a clan battle room. Status 6 is passed so that the first pass of
        /// _ClanRequest fetches details instead of starting the game.
        /// </summary>
        public void ClanGetDetails(int pClanRoomId, GameMode pGameMode, GameType pGameType, FriendlyBattleType pFriendlyBattleType)
        {
            int pUserId = PlayerPrefs.GetInt("userId");
            string pAccToken = PlayerPrefs.GetString("accessToken");
            int status = 6;
            _requestCoroutine = StartCoroutine(_ClanRequest(pUserId, pAccToken, status, pClanRoomId, pGameMode, pGameType, pFriendlyBattleType));
        }


        /// <summary>
        /// Each pass waits one second, then acts on status. Status 6 or 1 fetches room details and
        /// starts a new pass with the returned status, 7 joins the room and loads the GamePlay
        /// scene, and any other status ends polling. A room that stays at 6 or 1 is therefore
        /// polled about once a second.
        /// </summary>
        IEnumerator _ClanRequest(int userId, string accToken, int status, int pClanRoomId, GameMode pGameMode, GameType pGameType, FriendlyBattleType pFriendlyBattleType)
        {
            yield return new WaitForSeconds(1f);//to reduce the load
            if (status == 7)
            {//start game
                // Finds this user's entry in the stored details and joins with its player and team
                // ids. If no entry matches, OnJoinRoom is not called.
                foreach (var item in _clanDetailResponse.room_player_list)
                {
                    if (item.user_id == userId)
                    {
                        RoomManager.Main.OnJoinRoom(_clanDetailResponse.room_id, item.player_id, item.team_id);
                        break;
                    }
                }


                GameManager.Main.gameMode = pGameMode;
                GameManager.Main.gameType = pGameType;
                GameManager.Main.friendlyBattleType = pFriendlyBattleType;

                RoomManager.Main.SessionInitData.treasure = _clanDetailResponse.treasure;
                RoomManager.Main.SessionInitData.xp_reward = _clanDetailResponse.xp_reward;

                StopCoroutine(_ClanRequest(userId, accToken, status, pClanRoomId, pGameMode, pGameType, pFriendlyBattleType));
                RoomManager.Main.OnClanRequestGetDetail(_clanDetailResponse.room_player_list);
                FindObjectOfType<AudioManager>().StopSound("MainAudio");
                AdManager.Instance.DestroyBanner();
                SceneManager.LoadScene("GamePlay");
            }
            else if (status == 6 || status == 1)
            {
                ServerCommunicator.Main.ClanRequestGetDetails(userId, accToken, pClanRoomId, (response) =>
                {
                    // The response is stored before the next pass starts, because status 7 reads
                    // its room data from _clanDetailResponse.
                    _clanDetailResponse = response;
                    StartCoroutine(_ClanRequest(userId, accToken, response.status, pClanRoomId, pGameMode, pGameType, pFriendlyBattleType));
                });
            }
            else
            {
                StopCoroutine(_ClanRequest(userId, accToken, status, pClanRoomId, pGameMode, pGameType, pFriendlyBattleType));
            }
        }
        /// <summary>
        /// Locks navigation and all battle-size buttons, and disables the accept controls on other
        /// users' messages with a positive MessageId; own requests keep theirs.
        /// </summary>
        public void DisableButtons()
        {
            leaveClanButton.interactable = false;
            manageButton.interactable = false;
            backButton.interactable = false;
            OnevsOne.interactable = false;
            TwovsTwo.interactable = false;
            FourvsFour.interactable = false;
            foreach (var item in ChatMessages)
            {
                ChatMessageBase msg = item.GetComponent<ChatMessageBase>();
                if (msg.MessageId > 0 && msg.UserId != PlayerPrefs.GetInt("userId"))
                {
                    msg.AcceptCancelButton.interactable = false;
                }
            }
            IsMatchRequested = true;
        }
        /// <summary>
        /// Navigation unlocks at once, but the battle-size buttons are left to m_clanDetails, which
        /// re-enables them by member count when its response arrives. Every message with a positive
        /// id, own or not, gets its accept control back.
        /// </summary>
        public void EnableButtons()
        {
            leaveClanButton.interactable = true;
            manageButton.interactable = true;
            backButton.interactable = true;
            m_clanDetails();
            foreach (var item in ChatMessages)
            {
                ChatMessageBase msg = item.GetComponent<ChatMessageBase>();
                if (msg.MessageId > 0)
                {
                    msg.AcceptCancelButton.interactable = true;
                }
            }
            IsMatchRequested = false;
        }
        /// <summary>
        /// Called when the user Accepts the match from the notification
        /// </summary>
        /// <param name="pClanRoomId"></param>
        public void onAcceptPushNotification(int pClanRoomId)
        {
            // Compares the room id with each message's MessageId, the same pairing used for type 3
            // removals. Every match is accepted and flagged, not just the first.
            for (int i = 0; i < ChatMessages.Count; i++)
            {
                ChatMessageBase msg = ChatMessages[i].gameObject.GetComponent<ChatMessageBase>();
                if (msg.MessageId == pClanRoomId)
                {
                    msg.OnAccept();
                    msg.IsRequestAccepted = true;
                }
            }
        }
        public void RequestedClan(int pClanRoomId)
        {
            RequestedClanRoomId = pClanRoomId;
        }

        /// <summary>
        /// Parses the server time with the invariant culture and a 12-hour pattern with AM/PM, then
        /// labels it by whole days before the device's local time: 0 gives Today, 1 Yesterday, 2 to
        /// 29 "N days ago", and 30 or more "Months ago".
        /// </summary>
        string m_FormatTime(string pTime)
        {
            string globalFormat = "yyyy-MM-dd hh:mm:ss tt";
            string outputTime = string.Empty;
            DateTime currentDate = DateTime.Now;
            DateTime serverTime = DateTime.Now;
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                serverTime = DateTime.ParseExact(pTime, globalFormat, provider);
                // TimeSpan.Days truncates: 30 hours ago gives 1 and Yesterday, and 71 hours gives
                // 2 and "2 days ago". A time more than a day ahead of the device clock gives a
                // negative value and an empty result.
                TimeSpan Diff = currentDate.Subtract(serverTime);
                if (Diff.Days == 0)
                {
                    // The 12-hour clock, and the AM/PM mark rebuilt from the second-to-last
                    // character of pTime.
                    outputTime = "Today " + serverTime.ToString("hh:mm:ss", provider) + " " + pTime[pTime.Length - 2] + "M";
                }
                else if (Diff.Days == 1)
                {
                    outputTime = "Yesterday " + serverTime.ToString("hh:mm:ss", provider) + " " + pTime[pTime.Length - 2] + "M";
                }
                else if (Diff.Days >= 2 && Diff.Days < 30)
                {
                    outputTime = string.Empty + Diff.Days + " days ago";
                }
                else if (Diff.Days >= 30)
                {
                    outputTime = "Months ago";
                }
                return outputTime;

            }
            catch (FormatException)
            {
                Debug.Log("Date parse error");
            }
            // On a FormatException the raw server string is returned unchanged.
            return pTime;
        }
    }
}
