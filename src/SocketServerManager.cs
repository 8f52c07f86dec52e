/*
 * Opens one Socket.IO connection over WebSocket, either for gameplay or for clan chat. It turns
 * incoming events into parsed response objects raised through C# events, and sends outgoing
 * actions as hand-built JSON strings. ConnectToSocket must be called first: gameplay emits use the
 * root socket it creates, and chat emits use the "/chat-Room" namespace socket, which exists only
 * after a Chat connection. Every outgoing payload carries the userId and accessToken stored in
 * PlayerPrefs, and string fields pass through m_EscapeJson. Incoming handlers expect the first
 * event argument to be a decoded JSON object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using Tellazo.Communication.Server;

/// <summary>
/// SocketServerManager manages communication to server using Existing Best Http socket io dll.
/// It keeps a hold on callbacks by subscribing and unsubscribing socket events.
/// </summary>
public class SocketServerManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance; OnDestroy clears it so the getter finds or builds a new one.
    /// </summary>
    private static SocketServerManager _instance;
    public static SocketServerManager GetInstance
    {
        get
        {
            // FindObjectsOfTypeAll also returns inactive objects, so a disabled manager is reused;
            // the scan runs on every access.
            SocketServerManager[] managers = Resources.FindObjectsOfTypeAll<SocketServerManager>();
            if (managers != null && managers.Length >= 1)
            {
                // The first match found becomes the instance.
                _instance=managers[0];
                for(int i=1;i<managers.Length;i++)
                {
                    // Extra managers lose only this component, and their GameObjects stay.
                    Destroy(managers[i]);
                }
            }

            if (_instance == null)
            {
                // Built only when no manager exists anywhere.
                GameObject gameObject = new GameObject("~~SocketServerManager");
                gameObject.AddComponent<SocketServerManager>();
                _instance = gameObject.GetComponent<SocketServerManager>();
            }
            return _instance;
        }
    }

    private ConnectSocketType socketType;
    private SocketManager socketManager;
    private Socket socketNamespace;

    void Awake() { }

    /// <summary>
    /// Sets socket type and Connect gameSocket , by defualt it connects to game socket, if socket type
    /// is specifed then connects to the respective socket type
    /// </summary>
    /// <param name="pSocketType">Socket type.</param>
    public void ConnectToSocket(ConnectSocketType pSocketType)
    {
        // A connection made before is closed first, so that one socket stays open.
        if (socketManager != null)
        {
            DisconnectSocket();
        }
        // The type is kept so DisconnectSocket and OnDisable know which sockets to close.
        socketType = pSocketType;

        SocketOptions socketOption = new SocketOptions();
        // Limiting the connection to WebSocket rules out the other transports.
        socketOption.ConnectWith = TransportTypes.WebSocket;

        socketManager = new SocketManager(new Uri(SocketServerConstants.SOCKET_URI),socketOption);
        if (pSocketType == ConnectSocketType.GamePlay)
        {
            // Gameplay listens on the root namespace for connection state, turns and broadcasts.
            socketManager.Socket.On(SocketServerConstants.CONNECT, m_OnConnected);
            socketManager.Socket.On(SocketServerConstants.DISCONNECT, m_OnDisconnectGamePlay);

            socketManager.Socket.On(SocketServerConstants.RECONNECTING, m_OnReconnecting);
            socketManager.Socket.On(SocketServerConstants.RECONNECTION_FAILED, m_OnReconnectionFailed);
            socketManager.Socket.On(SocketServerConstants.RECONNECT, m_OnReconnect);


            socketManager.Socket.On(SocketServerConstants.TURN, m_OnTurn);
            socketManager.Socket.On(SocketServerConstants.MESSAGE_BOARDCAST, m_onMessage);
        }
        else if (pSocketType == ConnectSocketType.Chat)
        {
            // Chat traffic and its connect event use the namespace socket, while disconnect is
            // watched on the root socket.
            socketNamespace = socketManager.GetSocket("/chat-Room");
            socketNamespace.On(SocketServerConstants.CONNECT, m_OnConnected);
            socketManager.Socket.On(SocketServerConstants.DISCONNECT, m_OnDisconnectChat);

            socketNamespace.On(SocketServerConstants.NEW_MESSAGE, m_OnChatMessageRecieved);
        }
    }

    #region Default socket callbacks

    /// <summary>
    /// Triggers when socket is connected successfully and invokes respective handler
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnConnected(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Connected to socket");
        // Both socket types share this handler, so subscribers hear connects from either.
        if (OnConnectedToSocketServer != null)
        {
            OnConnectedToSocketServer();
        }
    }

    /// <summary>
    /// Triggers when socket is disconnected successfully and invokes respective handler
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnDisconnectGamePlay(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("************Disconnected to socket*************");
        // Subscribers learn only of gameplay disconnects through this event.
        if (OnDisconnectedToSocketServer != null)
        {
            
            OnDisconnectedToSocketServer();
        }
    }

    /// <summary>
    /// Triggers when socket is in reconnecting state
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnReconnecting(Socket socket, Packet packet, params object[] args)
    {
        // Reconnection states are only logged, not forwarded to subscribers.
        Debug.Log("*************Reconnecting to socket**************");
    }

    /// <summary>
    /// Triggers when socket is in reconnection failed state
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnReconnectionFailed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("***************reconnecteion failed to socket******************");
    }

    /// <summary>
    /// Triggers when socket is reconnected successfully
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("************reconnected to socket***************");
    }

    #endregion

    #region Delegate Subscriptions

    /// <summary>
    /// Each is raised from the socket callbacks after parsing, and only when it has subscribers.
    /// </summary>
    public event OnTurnResponseDelegate OnTurnResponse;
    public event OnMessageResponseDelegate OnMessageResponse;
    public event OnChatMessageResponseDelegate OnChatResponse;

    public event OnConnectedToSocketServerDelegates OnConnectedToSocketServer;
    public event OnDisconnectedToSocketServerDelegates OnDisconnectedToSocketServer;

    #region Socket Response Methods

    #region GameMode Socket Event

    /// <summary>
    /// Triggers when a turn event is received and invokes respective handler
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_OnTurn(Socket socket, Packet packet, params object[] args)
    {
        // Casting args[0] throws if the payload is not a JSON object.
        Dictionary<string, object> responseData = (Dictionary<string, object>)args[0];
        TurnResponse responseInfo = new TurnResponse();
        responseInfo.Parse(responseData);
        // Parsing runs even when no one is subscribed.
        if (OnTurnResponse != null)
        {
            OnTurnResponse(responseInfo);
        }
    }

    /// <summary>
    /// Triggers when a message broadcast is received and invokes respective handler
    /// </summary>
    /// <param name="socket">Socket.</param>
    /// <param name="packet">Packet.</param>
    /// <param name="args">Arguments.</param>
    private void m_onMessage(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> responseData = (Dictionary<string, object>)args[0];
        // The same decode-parse-raise path as turns, using MessageResponse.
        MessageResponse responseInfo = new MessageResponse();
        responseInfo.Parse(responseData);
        if (OnMessageResponse != null)
        {
            OnMessageResponse(responseInfo);
        }
    }

    #endregion

    #endregion

    #endregion

    #region Emit Events

    #region GAME PLAY EMIT EVENTS
    /// <summary>
    /// Emits the dice decision event.
    /// </summary>
    /// <param name="pRoomId">P room identifier.</param>
    /// <param name="pPlayerId">P player identifier.</param>
    /// <param name="pGangsterId">P gangster identifier.</param>
    /// <param name="pDiceValue">P dice value.</param>
    public void EmitDiceDecisionEvent(int pRoomId, string pPlayerId, string pGangsterId, int pDiceValue)
    {
        // Numbers go in unquoted and strings quoted and escaped, giving for example { "userId" :
        // 7, "accessToken" : "…", "roomId" : 12, … }.
        string userId= "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string roomId = "\"roomId\" : " + pRoomId;
        string playerId = "\"playerId\" : " + "\"" + m_EscapeJson(pPlayerId) + "\"";
        string cId = "\"coinId\" : " + "\"" + m_EscapeJson(pGangsterId) + "\"";
        string dice = "\"diceValue\" : " + pDiceValue;
        string jsonify = "{ " + userId + ", " + accessKey + ", " + roomId + ", " + playerId + ", " + cId + ", "
        + dice + " }";

        // Needs a prior ConnectToSocket; the root socket is used whichever type was chosen.
        socketManager.Socket.Emit(SocketServerConstants.PLAYER_DECISION, jsonify);
    }

    public void EmitJoinEvent(int pRoomId)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string roomId = "\"roomId\" : " + pRoomId;
        // Same three-field shape as the tutorial-over payload; only the event name differs.
        string jsonify = "{ " + userId + ", " + accessKey + ", " + roomId + " }";
        socketManager.Socket.Emit(SocketServerConstants.JOIN_ROOM, jsonify);
    }

    public void EmitTutorialOver(int pRoomId)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string roomId = "\"roomId\" : " + pRoomId;
        string jsonify = "{ " + userId + ", " + accessKey + ", " + roomId + " }";
        socketManager.Socket.Emit(SocketServerConstants.TUTORIAL_OVER, jsonify);
    }

    public void EmitTutorialMode(int pRoomId, string pGangsterId, string pPhase, int pDiceValue)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        // For this event the room id is sent under the key tutorialId.
        string roomId = "\"tutorialId\" : " + pRoomId;
        string gId = "\"gangsterId\" : " + "\"" + m_EscapeJson(pGangsterId) + "\"";
        string phase = "\"phase\" : " + "\"" + m_EscapeJson(pPhase) + "\"";
        string dice = "\"diceValue\" : " + pDiceValue;
        string jsonify = "{ " + userId + ", " + accessKey + ", " + roomId + ", " + gId + ", " + phase
                            + ", " + dice + " }";

        socketManager.Socket.Emit(SocketServerConstants.TUTORIAL_MODE, jsonify);
    }

    /// <summary>
    /// Emits the message event with miessage index and player id.
    /// </summary>
    /// <param name="pRoomId">P room identifier.</param>
    /// <param name="pPlayerId">P player identifier.</param>
    /// <param name="pMsgIndex">P message index.</param>
    public void EmitMessageEvent(int pRoomId, string pPlayerId, int pMsgIndex)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string roomId = "\"roomId\" : " + pRoomId;
        string playerId = "\"playerId\" : " + "\"" + m_EscapeJson(pPlayerId) + "\"";
        // The index is sent as a bare number.
        string messageIndex = "\"messageIndex\" : " + pMsgIndex;
        string jsonify = "{ " + userId + ", " + accessKey + ", " + roomId + ", " + playerId + ", "
        + messageIndex + " }";

        socketManager.Socket.Emit(SocketServerConstants.MESSAGE, jsonify);
    }
    #endregion

    #region CHAT MODULE EMIT EVENTS

    private void m_OnChatMessageRecieved(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("OnChatMessage event ====>");

        // The same decoding path as the gameplay handlers, raised through OnChatResponse.
        Dictionary<string, object> responseData = (Dictionary<string, object>)args[0];
        ChatMessageResponse responseInfo = new ChatMessageResponse();
        responseInfo.Parse(responseData);

        if (OnChatResponse != null)
        {
            OnChatResponse(responseInfo);
        }
    }

    /*
     * {userId,accessToken,clanId,userId,userName,Message}
     */

    public void EmitJoinChatRoom(int pClanId)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string clanId = "\"clanId\" : " + pClanId;
        string jsonify = "{ " + userId + ", " + accessKey + ", " + clanId + " }";

        socketNamespace.Emit(SocketServerConstants.JOIN_CHAT_ROOM, pClanId);
    }

    public void EmitNewMessage(int pClanId, int pUserId, string pUserName, string pMessage)
    {
        string userId = "\"userId\" : " + PlayerPrefs.GetInt("userId").ToString();
        string accessKey = "\"accessToken\" : " + "\"" + PlayerPrefs.GetString("accessToken") + "\"";
        string clanId = "\"clanId\" : " + pClanId;
        string userIdRecp = "\"userId\" : " + pUserId;
        string userName = "\"userName\" : " + "\"" + m_EscapeJson(pUserName) + "\"";
        string message = "\"message\" : " + "\"" + m_EscapeJson(pMessage) + "\"";
        string jsonify = "{ " + userId + ", " + accessKey + ", " + clanId + ", " + userIdRecp + ", "
        + userName + ", " + message + " }";

        // Chat messages go out on the namespace socket, which exists only after ConnectToSocket
        // with Chat.
        socketNamespace.Emit(SocketServerConstants.CHAT_MESSAGE, jsonify);
    }

    private void m_OnDisconnectChat(Socket socket, Packet packet, params object[] args)
    {
        // Only logs; no event is raised for a chat disconnect.
        Debug.Log("Socket disconnected");
    }

    #endregion

    #endregion


    private static string m_EscapeJson(string value)
    {
        // Null and empty both become an empty string, so a null id is sent as an empty JSON
        // string.
        if (string.IsNullOrEmpty(value)) return string.Empty;
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                // Quote and backslash are escaped so a value cannot close the surrounding string
                // early; for example a"b becomes a\"b.
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    public void DisconnectSocket()
    {
        // Closes what ConnectToSocket opened for the saved type, and a Chat connection closes both
        // the root and namespace sockets.
        if (socketType == ConnectSocketType.GamePlay)
        {
            socketManager.Socket.Disconnect();
        }
        else if (socketType == ConnectSocketType.Chat)
        {
            socketManager.Socket.Disconnect();
            socketNamespace.Disconnect();
        }
    }

    private void OnDisable()
    {
        // Nothing to close if no connection was ever made.
        if (socketManager == null) return;
        if (socketType == ConnectSocketType.GamePlay)
        {
            socketManager.Socket.Disconnect();
        }
        else if (socketType == ConnectSocketType.Chat)
        {
            // For the saved type, disabling closes the same sockets DisconnectSocket would.
            socketManager.Socket.Disconnect();
            socketNamespace.Disconnect();
        }
    }

    private void OnDestroy()
    {
        // Clearing the cache makes the next GetInstance search again.
        _instance = null;
    }

    /// <summary>
    /// Signatures for the events raised above.
    /// </summary>
    public delegate void OnChatMessageResponseDelegate(ChatMessageResponse pChatMessageResponse);
    public delegate void OnConnectedToSocketServerDelegates();
    public delegate void OnDisconnectedToSocketServerDelegates();
    public delegate void OnMessageResponseDelegate(MessageResponse pMessageresponse);
    public delegate void OnTurnResponseDelegate(TurnResponse pTurnResponse);
}
