/*
 * Shows one clan chat row: the sender, the time, the text and, for battle requests, a joined
 * count, with one optional button that talks to the server. Whoever creates the row sets the
 * properties first, then calls ShowMesage to copy them into the Text fields. A tap on the button
 * cancels the room if the local user posted the row. Otherwise the tap accepts the request or,
 * once accepted, cancels it. IsRequestAccepted is the state shared by the tap and pause handlers.
 * It becomes true only after the server accepts, and false again after a cancel succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using Tellazo.Communication.Server;
using Tellazo.Clan;

public class ChatMessageBase : MonoBehaviour, IMessage
{
    #region Private Variables
    [SerializeField]
    private Text UserNameText;
    [SerializeField]
    private Text TimeText;
    [SerializeField]
    private Text MessageText;
    /// <summary>
    /// Both ShowMesage (for battle requests) and UpdateMessage write to this, so rows that reach
    /// those calls need it assigned.
    /// </summary>
    [SerializeField]
    public Text MemberJoinedCount;
    [SerializeField]
    private Text ButtonText;
    public Button AcceptCancelButton;
    /// <summary>
    /// Decides what the next tap does (accept when false, cancel when true) and whether pausing the
    /// app sends a cancel.
    /// </summary>
    public bool IsRequestAccepted = false;
    #endregion

    #region MonobehaviorMethods

    private void Awake()
    {
        // The button is optional; a row without one never reaches OnChatButtonClick.
        if (AcceptCancelButton != null)
        {
            AcceptCancelButton.onClick.AddListener(delegate () { OnChatButtonClick(); });
        }
    }

    /// <summary>
    /// Clears every click listener on the button, including any added outside this class.
    /// </summary>
    private void Destroy()
    {
        if (AcceptCancelButton != null)
        {
            AcceptCancelButton.onClick.RemoveAllListeners();
        }
    }
    #endregion

    #region CallBack Functions
    /// <summary>
    /// The choice turns on who posted the row. The poster's own tap always cancels. Anyone else's
    /// tap accepts while IsRequestAccepted is false and cancels once it is true.
    /// </summary>
    private void OnChatButtonClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        // Identity and token are read from PlayerPrefs on each tap, so the login stored at that
        // moment is the one used.
        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");
        // UserId is the row's poster, so a match means this is the local player's own request.
        if (UserId == userId)
        {
            ServerCommunicator.Main.ClanRoomCancel(userId, accessToken, MessageId, (ClanRoomCancelResponse response) =>
            {
                if (response != null)
                {
                    // A null response leaves the label and the popup buttons as they were.
                    if (ButtonText != null)
                    {
                        ButtonText.text = "Cancelling";
                    }
                    ClanChatManagePopup.Instance.EnableButtons();
                }
            });
        }
        else
        {
            if (!IsRequestAccepted)
            {
                // The check is strictly greater, so a balance equal to the stake is refused. With
                // a stake of 50, a balance of 50 shows the warning and 51 sends the accept.
                if (Tellazo.PlayerProfile.ActivePlayerProfile.Main.PlayerDiamond > diamond)
                {
                    ServerCommunicator.Main.ClanAcceptRequest(userId, accessToken, MessageId, (ClanAcceptRequestResponse _response) =>
                    {
                        if (_response != null)
                        {
                            // The flag is set before OnAccept relabels the button to "Cancel", so
                            // the next tap takes the cancel branch.
                            IsRequestAccepted = true;
                            // The room name is derived from the stake by m_GetRoomName; a stake
                            // outside its five values passes an empty name.
                            RoomManager.Main.GameDetails(GameType.Clan_Tag, gameMode, m_GetRoomName(diamond));
                            RoomManager.Main.OnClanStart(MessageId);
                            ClanChatManagePopup.Instance.DisableButtons();
                            ClanChatManagePopup.Instance.RequestedClan(MessageId);
                            AcceptCancelButton.interactable = true;
                            OnAccept();
                            ClanChatManagePopup.Instance.ClanGetDetails(MessageId, gameMode, GameType.Clan_Tag, fiendlyBattleType);
                        }
                        else
                        {
                            // A null accept response is reported as the room having already
                            // started; IsRequestAccepted stays false.
                            PopupFactory.Instance.Activate<WarningPopup>();
                            WarningPopup._warning.DisplayErrorMsg("Oops!! the room has already begun", true);
                        }
                    });
                }
                else
                {
                    PopupFactory.Instance.Activate<WarningPopup>();
                    WarningPopup._warning.DisplayErrorMsg("You don't have enough diamonds", true);
                }
            }
            else
            {
                // Cleared only once the server has cancelled, so a failed cancel leaves the row
                // accepted and the next tap cancels again.
                ServerCommunicator.Main.ClanRoomCancel(userId, accessToken, MessageId, (ClanRoomCancelResponse response) =>
                {
                    if (response != null)
                    {
                        IsRequestAccepted = false;
                        Debug.Log("Room cancelled");
                        if (ButtonText != null)
                        {
                            ButtonText.text = "Accept";
                        }
                        ClanChatManagePopup.Instance.EnableButtons();
                    }
                });
            }
        }
    }


    /// <summary>
    /// Runs on pause (not on resume), cancelling the room held as acceptor or as sender of a battle
    /// request.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");

        // Acts only on pause. It cancels when this client accepted the room, or when it posted
        // this row as a battle request. Each row component that meets the condition sends its own
        // cancel.
        if (isPaused && (IsRequestAccepted || (UserId == PlayerPrefs.GetInt("userId") && MessageType == ClanChatMessageType.BattleRequest)))
        {
            ServerCommunicator.Main.ClanRoomCancel(userId, accessToken, MessageId, (ClanRoomCancelResponse response) =>
            {
                if (response != null)
                {
                    // As the cancel tap does: the row shows "Accept" again, and a tap then accepts.
                    IsRequestAccepted = false;
                    if (ButtonText != null)
                    {
                        ButtonText.text = "Accept";
                    }
                    ClanChatManagePopup.Instance.EnableButtons();
                }
            });
        }
    }

    /// <summary>
    /// Changes only the label; the accept state lives in IsRequestAccepted, which the caller sets.
    /// </summary>
    public void OnAccept()
    {
        if (ButtonText != null)
        {
            ButtonText.text = "Cancel";
        }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// These are set by whoever builds the row, before ShowMesage runs.
    /// </summary>
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Time { get; set; }
    public int MessageId { get; set; }
    public string ChatMessage { get; set; }
    public ClanChatMessageType MessageType { get; set; }
    public int clanId { get; set; }
    #endregion
    /// <summary>
    /// Call this after the properties are set. For a battle request the count reads from
    /// playerCount, so 3 shows "3 joined".
    /// </summary>
    public void ShowMesage()
    {
        UserNameText.text = UserName;
        TimeText.text = Time;
        MessageText.text = ChatMessage;
        if (MessageType == ClanChatMessageType.BattleRequest)
        {
            MemberJoinedCount.text = playerCount.ToString() + " joined";
        }
    }
    /// <summary>
    /// The stake for a battle request. It is compared with the player's balance on accept and
    /// mapped to a room name.
    /// </summary>
    public int diamond { get; set; }

    #region Interface IMessage
    /// <summary>
    /// True replaces the count with a waiting notice; false puts back "&lt;playerCount&gt; joined".
    /// </summary>
    public void UpdateMessage(bool isPlayerJoined)
    {
        if (isPlayerJoined)
        {
            MemberJoinedCount.text = "Waiting for other clan...";
        }
        else
        {
            MemberJoinedCount.text = playerCount.ToString() + " joined";
        }
    }

    public FriendlyBattleType fiendlyBattleType { get; set; }

    public BattleType clanMatchType { get; set; }

    public int playerCount { get; set; }

    public GameMode gameMode { get; set; }
    public BattleType battleType { get; set; }

    #endregion
    /// <summary>
    /// Maps only the exact stakes 10, 50, 100, 500 and 1000 to a room name; any other value, such
    /// as 20, returns string.Empty.
    /// </summary>
    private string m_GetRoomName(int pDiamond)
    {
        string roomName = string.Empty;
        if (pDiamond == 10)
        {
            roomName = "Novice";
        }
        else if (pDiamond == 50)
        {
            roomName = "SemiPro";
        }
        else if (pDiamond == 100)
        {
            roomName = "Professional";
        }
        else if (pDiamond == 500)
        {
            roomName = "WorldClass";
        }
        else if (pDiamond == 1000)
        {
            roomName = "Legendary";
        }

        return roomName;
    }
}
