/*
 * Owns the gameplay socket link for a match. InitSession connects, subscribes to socket and
 * connectivity events and fetches RoomSession, and LoadSession fetches the team, board and
 * gameplay sessions. Incoming turns go to the team, board and gameplay sessions in that order, and
 * chat messages go to the gameplay session. Outgoing roll decisions and chat pass through the
 * Network_ methods, each tagged with the room id converted from its string form. UnloadSession
 * removes every subscription made in InitSession.
 */
using UnityEngine;
using System;
using Tellazo.Communication.Server;

namespace Tellazo.Session
{
    public class NetworkSession : MonoBehaviour, ISession
    {
        #region METHODS

        TeamSession _teamSession;
        BoardSession _boardSession;
        RoomSession _roomSession;
        GameplaySession _gameplayeSession;
        /// <summary>
        /// Set when the socket drops; the next connect then queries the latest room before joining.
        /// </summary>
        bool IsSocketDisconnected = false;

        #endregion

        #region INTERFACE_METHODS
        public void InitSession(SessionInitData pSessionInitData)
        {
            SocketServerManager.GetInstance.ConnectToSocket(ConnectSocketType.GamePlay);
            SocketServerManager.GetInstance.OnConnectedToSocketServer += SocketServerManager_GetInstance_OnConnectedToSocketServer;
            SocketServerManager.GetInstance.OnTurnResponse += SocketServerManager_GetInstance_OnTurnResponse;
            SocketServerManager.GetInstance.OnMessageResponse += SocketServerManager_GetInstance_OnMessageResponse;
            SocketServerManager.GetInstance.OnDisconnectedToSocketServer += SocketServerManager_GetInstance_OnDisconnectedToSocketServer;
            ConnectivityChecker.ConnectionStatusChange += HandleConnectionStatusChangeDelegate;
            // Fetched here rather than in LoadSession because the connect handler and
            // Network_UpdateShellResult need the room id.
            _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
        }

        private void SocketServerManager_GetInstance_OnDisconnectedToSocketServer()
        {
            IsSocketDisconnected = true;
        }

        private void SocketServerManager_GetInstance_OnMessageResponse(MessageResponse pMessageresponse)
        {
            _gameplayeSession.Network_OnMessageBoardcastEventReceive(pMessageresponse);
        }

        private void SocketServerManager_GetInstance_OnConnectedToSocketServer()
        {
            // After a drop, a null latest-room response opens PlayerReplacedPopup.
            if (IsSocketDisconnected)
            {
                // The credentials are read from the PlayerPrefs keys userId and accessToken.
                ServerCommunicator.Main.GetLatestRoom(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), delegate (GetLatestRoomResponse response)
                {
                    if (response == null)
                    {
                        PopupFactory.Instance.Activate<PlayerReplacedPopup>();
                    }
                });
            }
            // Joins the room on every connect, whether first or after a drop, whatever the room
            // query returns.
            SocketServerManager.GetInstance.EmitJoinEvent(Convert.ToInt32(_roomSession.RoomID));
        }
        public void LoadSession()
        {
            _teamSession = (TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
            _boardSession = (BoardSession)SessionsManager.Main.GetSessionType<BoardSession>();
            _gameplayeSession = (GameplaySession)SessionsManager.Main.GetSessionType<GameplaySession>();
        }

        /// <summary>
        /// The team and board sessions take the turn before GameplaySession stores it for the next
        /// roll.
        /// </summary>
        private void SocketServerManager_GetInstance_OnTurnResponse(TurnResponse pTurnResponse)
        {

               _teamSession.Network_OnTurnEventReceive(pTurnResponse);
               _boardSession.Network_OnTurnEventReceive(pTurnResponse);
               _gameplayeSession.Network_OnTurnEventReceive(pTurnResponse);
               return;
            
        }

        /// <summary>
        /// An empty pGangsterId reports the roll with no piece moved. The shell value is read from
        /// ShellMechanics rather than passed in.
        /// </summary>
        public void Network_UpdateShellResult(string pGangsterId)
        {
            int shellValue = ShellMechanics.Main.ShellValue;
            // In GangWars tutorial mode the decision is sent as a "phase_update" tutorial event,
            // and the normal dice decision is skipped.
            if (GameManager.Main.IsTutorialMode && _roomSession.GameMode == GameMode.GangWars)
            {
                SocketServerManager.GetInstance.EmitTutorialMode(Convert.ToInt32(_roomSession.RoomID), pGangsterId, "phase_update", shellValue);
                return;
            }
            SocketServerManager.GetInstance.EmitDiceDecisionEvent(Convert.ToInt32(_roomSession.RoomID), _roomSession.LocalPlayerId, pGangsterId, shellValue);
        }

        public void Network_BoardcastPlayerMessage(int pMsgIndex)
        {
            SocketServerManager.GetInstance.EmitMessageEvent(Convert.ToInt32(_roomSession.RoomID), _roomSession.LocalPlayerId, pMsgIndex);
        }

        /// <summary>
        /// Only logs the slow and disconnected states; kConnected does nothing here.
        /// </summary>
        void HandleConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus)
        {
            if (eStatus == eInternetConnectionStatus.kSlow)
            {
                Debug.Log("slow connection ");
            }
            else if (eStatus == eInternetConnectionStatus.kDisconnected)
            {
                Debug.Log("Internet Disconnected");
            }
            else if (eStatus == eInternetConnectionStatus.kConnected)
            {
            }
        }

        public void StartSession()
        {

        }

        public void UnloadSession()
        {
            SocketServerManager.GetInstance.OnConnectedToSocketServer -= SocketServerManager_GetInstance_OnConnectedToSocketServer;
            SocketServerManager.GetInstance.OnTurnResponse -= SocketServerManager_GetInstance_OnTurnResponse;
            SocketServerManager.GetInstance.OnMessageResponse -= SocketServerManager_GetInstance_OnMessageResponse;
            SocketServerManager.GetInstance.OnDisconnectedToSocketServer -= SocketServerManager_GetInstance_OnDisconnectedToSocketServer;
            ConnectivityChecker.ConnectionStatusChange -= HandleConnectionStatusChangeDelegate;
        }

        public void PauseSession()
        {
        }

        public void ResumeSession()
        {
        }

        public void OnGameOver(SessionResult pSessionResult)
        {
        }

        public void Hold()
        {
        }

        public void TerminateSession()
        {
        }

        public void OnSessionMessageRecieve(SessionMessage pSessionMsg)
        {
        }

        public void OnNetworkMessageRecieve(NetworkMessage pNWMsg)
        {
        }
        #endregion

        #region HELPERS_METHODS
        #endregion
    }

}
