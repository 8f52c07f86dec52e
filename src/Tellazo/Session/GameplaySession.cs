/*
 * Decides what the local player's shell roll does, tells the server, and relays turn and chat
 * events to the screen. A roll reaches ShellMechanics_Main_OnShellRolled. That handler either
 * picks the single piece that can move, sends an empty id for no move, or hands off to
 * HighlightControllableGangsters so the player can choose among several. Those checks read the
 * latest TurnResponse stored by Network_OnTurnEventReceive and the peer sessions fetched in
 * LoadSession, so both must happen before a roll is handled. Tile id 0 is a piece's home,
 * GetTotalTileCount() is its castle, and ids between them are on the board.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Tellazo.Session;

namespace Tellazo.Session
{
    public class GameplaySession : MonoBehaviour, ISession
    {
        #region METHODS

        /// <summary>
        /// Last known type per player id, from the turn response. A change in a value marks a
        /// player replaced by a computer player. It is emptied on unload.
        /// </summary>
        Dictionary<string,int> _allPlayerType = new Dictionary<string, int>();
        /// <summary>
        /// Peer sessions fetched in LoadSession; the roll, turn and chat handlers all read them.
        /// </summary>
        RoomSession _roomSession;
        BoardSession _boardSession;
        TeamSession _teamSession;
        NetworkSession _networkSession;
        /// <summary>
        /// True until the first turn response builds the gameplay screen; m_UnloadItems sets it
        /// back so the next game builds it again.
        /// </summary>
        bool IsFirstTime = true;
        /// <summary>
        /// Latest turn from the server; its occupiedSafeZoneList drives the move checks on each
        /// roll, so it must be set before any roll arrives.
        /// </summary>
        TurnResponse _turnResponse;
        /// <summary>
        /// Pieces whose speech bubble is hidden because they share a tile with another local piece.
        /// GetTilesWhichHasMoreThanOneGangster fills it, and it is replaced with a new list on
        /// every roll.
        /// </summary>
        List<IGangster> notToShowBubbleGnagsterList;

        #endregion

        #region INTERFACE_METHODS
        /// <summary>
        /// Subscribes to the roll event, and UnloadSession removes the same handler; calling
        /// InitSession twice without unloading would run the handler twice per roll.
        /// </summary>
        public void InitSession(SessionInitData pSessionInitData)
        {
            ShellMechanics.Main.OnShellRollComplete += ShellMechanics_Main_OnShellRolled;
            notToShowBubbleGnagsterList = new List<IGangster>();
        }

        /// <summary>
        /// Takes the first case that fits, in order. All pieces at home with a roll above 1, or a
        /// roll of 0, sends an empty id. A one-piece team moves when m_CanGangsterMove allows. All
        /// pieces at home or in the castle with a roll above 1 sends empty. Exactly one piece on
        /// the board, or all but one in the castle with none at home, moves that piece. Any other
        /// positive roll goes to HighlightControllableGangsters.
        /// </summary>
        private void ShellMechanics_Main_OnShellRolled(int pShellValue)
        {
            // Cleared per roll so bubble suppression from an earlier roll does not carry over.
            notToShowBubbleGnagsterList = new List<IGangster>();
            // HighlightControllableGangsters lets a home piece move only on a roll of 1, so with
            // every piece at home a roll of 2 or more has nothing to move.
            if (m_TotalLocalGangsterAtHome() == _teamSession.controllableGangsters.Count && pShellValue > 1)
            {
                _networkSession.Network_UpdateShellResult(string.Empty);
            }
            else if (pShellValue == 0)
            {
                _networkSession.Network_UpdateShellResult(string.Empty);
            }
            else if (_teamSession.controllableGangsters.Count == 1 && pShellValue>=1)
            {
                // With one piece there is no choice to make; it moves automatically if its target
                // is legal.
                IGangster gangster = _teamSession.controllableGangsters[0];
                if (m_CanGangsterMove(gangster, pShellValue))
                {
                    _networkSession.Network_UpdateShellResult(_teamSession.controllableGangsters[0].GangsterID);
                }
                else
                {
                    PopupFactory.Instance.Activate<WarningSmallPopup>();
                    // The warning is picked by cause. For example, tile 11 plus a roll of 4 on a
                    // 13-tile board gives 15 > 13, which is past the castle. Otherwise
                    // m_CanGangsterMove refused the move because the target is an occupied safe
                    // zone.
                    if (gangster.CurrentTileID + pShellValue > _boardSession.GetTotalTileCount())
                    {
                        WarningSmallPopup.Instance.ShowWarning("Cannot make a move - Number exceeded");
                    }
                    else
                    {
                        WarningSmallPopup.Instance.ShowWarning("Oops!! The opponent already occupied the safe zone");
                    }
                    // An empty id reports the roll with no piece chosen.
                    _networkSession.Network_UpdateShellResult(string.Empty);
                }
            }
            else if (m_TotalLocalGangsterAtCastle() + m_TotalLocalGangsterAtHome() == _teamSession.controllableGangsters.Count && pShellValue > 1)
            {
                _networkSession.Network_UpdateShellResult(string.Empty);
            }
            else if (m_TotalLocalGangsterAtCastle() + m_TotalLocalGangsterAtHome() == _teamSession.controllableGangsters.Count - 1 && pShellValue > 1)
            {
                // Returns the first piece strictly between home and castle, and the counts above
                // leave exactly one such piece.
                IGangster gangster = m_GetOnlyGangsterOnBoard();
                if (m_CanGangsterMove(gangster, pShellValue))
                {
                    _networkSession.Network_UpdateShellResult(gangster.GangsterID);
                }
                else
                {
                    PopupFactory.Instance.Activate<WarningSmallPopup>();

                    if (gangster.CurrentTileID + pShellValue > _boardSession.GetTotalTileCount())
                    {
                        WarningSmallPopup.Instance.ShowWarning("Cannot make a move - Number exceeded");
                    }
                    else
                    {
                        WarningSmallPopup.Instance.ShowWarning("Oops!! The opponent already occupied the safe zone");
                    }
                    _networkSession.Network_UpdateShellResult(string.Empty);
                }
            }
            else if (m_TotalLocalGangsterAtCastle() == _teamSession.controllableGangsters.Count - 1 && m_TotalLocalGangsterAtHome() == 0 && pShellValue > 0)
            {
                IGangster gangster = m_GetOnlyGangsterOnBoard();
                if (m_CanGangsterMove(gangster, pShellValue))
                {
                    _networkSession.Network_UpdateShellResult(gangster.GangsterID);
                }
                else
                {
                    PopupFactory.Instance.Activate<WarningSmallPopup>();

                    if (gangster.CurrentTileID + pShellValue > _boardSession.GetTotalTileCount())
                    {
                        WarningSmallPopup.Instance.ShowWarning("Cannot make a move - Number exceeded");
                    }
                    else
                    {
                        WarningSmallPopup.Instance.ShowWarning("Oops!! The opponent already occupied the safe zone");
                    }
                    _networkSession.Network_UpdateShellResult(string.Empty);
                }
            }
            else if (pShellValue >= 1)
            {
                // Several pieces may be able to move, so the list is narrowed and, if more than
                // one piece remains, the choice goes to the player.
                HighlightControllableGangsters(pShellValue);   
            }
         // Runs for every roll, whichever case was taken, and then locks the shell against another
         // roll.
         GamePlayUIController.gamePlayController.OnShellValueUpdated(pShellValue);
         ShellMechanics.Main.EnableShellMechanism(false);
        }

        /// <summary>
        /// Collects the pieces strictly between home (0) and the castle (GetTotalTileCount()); the
        /// no-move warning compares its tallies against this count.
        /// </summary>
        private List<IGangster> m_GetAllGangstersOnBoard()
        {
            List<IGangster> tempGangsters = new List<IGangster>();
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                if (gangster.CurrentTileID > 0 && gangster.CurrentTileID < _boardSession.GetTotalTileCount())
                {
                    tempGangsters.Add(gangster);
                }
            }
            return tempGangsters;
        }
        
        /// <summary>
        /// Returns null when no piece is on the board; callers reach it only after counting exactly
        /// one piece that is neither at home nor in the castle.
        /// </summary>
        IGangster m_GetOnlyGangsterOnBoard()
        {
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                if (gangster.CurrentTileID > 0 && gangster.CurrentTileID < _boardSession.GetTotalTileCount())
                {
                    return gangster;
                }
            }
            return null;
        }
        /// <summary>
        /// The home and castle counts are compared with controllableGangsters.Count in the roll
        /// handler to choose its case.
        /// </summary>
        int m_TotalLocalGangsterAtHome()
        {
            int totalGangsterAtHomeTile = 0;
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                if (gangster.CurrentTileID == 0)
                {
                    totalGangsterAtHomeTile = totalGangsterAtHomeTile + 1;
                }
            }
            return totalGangsterAtHomeTile;
        }
        public int m_TotalLocalGangsterAtCastle()
        {
            int totalGangsterAtCastleTile = 0;
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                if (gangster.CurrentTileID == _boardSession.GetTotalTileCount())
                {
                    totalGangsterAtCastleTile = totalGangsterAtCastleTile + 1;
                }
            }
            return totalGangsterAtCastleTile;
        }
        /// <summary>
        /// A move is refused when it lands on any occupied safe zone or goes past the last tile.
        /// </summary>
        bool m_CanGangsterMove(IGangster pGangster, int pShellValue)
        {
            // Example on a 13-tile board with safe zones {4, 9}: a piece on tile 6 rolling 3
            // targets 9 and is refused, while rolling 2 targets 8, passes every zone and is
            // allowed. An empty zone list leaves only the range check.
            bool isMovePossible = pGangster.CurrentTileID + pShellValue <= _boardSession.GetTotalTileCount();
            if (_turnResponse.occupiedSafeZoneList.Count != 0)
            {
                foreach (int _occypiedTileId in _turnResponse.occupiedSafeZoneList)
                {
                    if (pGangster.CurrentTileID + pShellValue != _occypiedTileId && pGangster.CurrentTileID + pShellValue <= _boardSession.GetTotalTileCount())
                    {
                        isMovePossible = true;
                    }
                    else
                    {
                        isMovePossible = false;
                    }
                    if (isMovePossible == false)
                    {
                        return isMovePossible;
                    }
                }
            }
            return isMovePossible;
        }

        public void HighlightControllableGangsters(int pShellValue)
        {
            // A piece goes into nonMovableGangster as soon as any occupied zone blocks it, and
            // that list stops later zones from adding it back as movable.
            List<IGangster> movableControllableGangsters = new List<IGangster>();
            List<IGangster> nonMovableGangster = new List<IGangster>();
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                if (_turnResponse.occupiedSafeZoneList.Count != 0)
                {
                    foreach(int _occypiedTileId in _turnResponse.occupiedSafeZoneList)
                    {
                        // Castle pieces cannot move, so they are left out of both lists.
                        if (gangster.CurrentTileID == _boardSession.GetTotalTileCount())
                        {
                            continue;
                        }
                        // && binds tighter than ||, so this reads as (GangWars and the target is
                        // not this zone) or (Battle4Way, not at home, and the positionIndex value
                        // for the piece's PositionIndex and tile plus the roll is not this zone).
                        if (_roomSession.GameMode == GameMode.GangWars && gangster.CurrentTileID + pShellValue != _occypiedTileId || _roomSession.GameMode == GameMode.Battle4Way && gangster.CurrentTileID != 0 && _boardSession.positionIndex[gangster.PositionIndex][gangster.CurrentTileID - 1] + pShellValue != _occypiedTileId)
                        {
                            // Home pieces fail this check and fall through to the code below,
                            // where only a roll of 1 makes them movable.
                            if (gangster.CurrentTileID + pShellValue <= _boardSession.GetTotalTileCount()  && gangster.CurrentTileID != 0 )
                            {
                                if (!movableControllableGangsters.Contains(gangster) && !nonMovableGangster.Contains(gangster))
                                {
                               
                                    movableControllableGangsters.Add(gangster);
                                }
                                continue;
                            }
                        }

                        if (movableControllableGangsters.Contains(gangster))
                        {
                            movableControllableGangsters.Remove(gangster);
                        }
                        if(!nonMovableGangster.Contains(gangster))
                        {
                            nonMovableGangster.Add(gangster);
                        }
                        if (gangster.CurrentTileID == 0 && pShellValue == 1)
                        {
                            movableControllableGangsters.Add(gangster);
                        }
                    }
                }
                else
                {
                    // With no occupied zones, a home piece needs a 1 and any other piece needs its
                    // target at or before the castle; a castle piece fails because any positive
                    // roll passes it.
                    if (gangster.CurrentTileID == 0 && pShellValue == 1)
                    {
                        movableControllableGangsters.Add(gangster);
                    }
                    if (gangster.CurrentTileID + pShellValue <= _boardSession.GetTotalTileCount()  && gangster.CurrentTileID != 0)
                    {
                        movableControllableGangsters.Add(gangster);
                    }                
                }  
            }

            // The counts tally the pieces on the board that land on an occupied safe zone, and
            // those that would pass the castle, and are compared with the number of those pieces.
            if (movableControllableGangsters.Count == 0)
            {
                // Example: pieces on tiles 10 and 12 of 13 rolling 3 give pastCastleCount 2, which
                // equals the two pieces on the board, so the "Number exceeded" warning is shown.
                // One piece blocked by a zone and one past the castle match neither count, so the
                // plain warning is shown.
                int onOccupiedSafeZoneCount = 0;
                int pastCastleCount = 0;
                List<IGangster> tempAllGangsters = m_GetAllGangstersOnBoard();
                foreach (IGangster gangster in tempAllGangsters)
                {
                    foreach (int _occypiedTileId in _turnResponse.occupiedSafeZoneList)
                    {
                        if (gangster.CurrentTileID + pShellValue == _occypiedTileId)
                        {
                            onOccupiedSafeZoneCount++;
                        }
                    }
                    if (gangster.CurrentTileID + pShellValue > _boardSession.GetTotalTileCount())
                    {
                        pastCastleCount++;
                    }
                }

                PopupFactory.Instance.Activate<WarningSmallPopup>();
                if (onOccupiedSafeZoneCount == m_GetAllGangstersOnBoard().Count)
                {
                    WarningSmallPopup.Instance.ShowWarning("Oops!! The opponent already occupied the safe zone");
                }
                else if (pastCastleCount == m_GetAllGangstersOnBoard().Count)
                {
                    WarningSmallPopup.Instance.ShowWarning("Cannot make a move -  Number exceeded");
                }
                else
                {
                    WarningSmallPopup.Instance.ShowWarning("Cannot make a move");
                }
                _networkSession.Network_UpdateShellResult(string.Empty);
            }

            // A single movable piece is sent directly; two or more are made selectable and the
            // choice waits for the player.
            if(movableControllableGangsters.Count == 1)
            {
                _networkSession.Network_UpdateShellResult(movableControllableGangsters[0].GangsterID);
            }
            else if(movableControllableGangsters.Count > 1)
            {
                foreach (IGangster activeControllableGangster in movableControllableGangsters)
                {
                    m_enableSelectableGangster(activeControllableGangster, pShellValue);
                }
            }
        }

        /// <summary>
        /// Reverses each step of m_enableSelectableGangster for one piece: popup button highlight,
        /// selection, target tile, selectable flag, piece highlight and bubble.
        /// </summary>
        void m_disableSelectableGangster(IGangster pGangster)
        {
            GangsterSelectionPopup.Instance.StopHighlightingGangster(pGangster.GangsterID);
            pGangster.DeselectSelectable();
            pGangster.DisableHighlightTargetTile();
            pGangster.IsSelectable = false;
            pGangster.StopHighlightGangster();
            pGangster.HideBubble();
        }

        void m_enableSelectableGangster(IGangster pGangster, int pShellValue)
        {
            pGangster.HighlightGangster();
            GangsterSelectionPopup.Instance.HighlightGagsterButton(pGangster.GangsterID);
            pGangster.IsSelectable = true;
            
            // Must run before the bubble check, because it adds a stacked piece to
            // notToShowBubbleGnagsterList, so the head-count popup shows instead of the bubble.
            List<Tile> tempTiles = GetTilesWhichHasMoreThanOneGangster(pGangster);
            if (tempTiles != null)
            {
                foreach (Tile tempTile in tempTiles)
                {
                    tempTile.ShowHeadCountPopup();
                }
            }

            if (!notToShowBubbleGnagsterList.Contains(pGangster))
            {
                pGangster.ShowBubble();
            }

            // GangWars highlights the raw target tile id. Other modes first translate the current
            // tile through positionIndex for the piece's PositionIndex; for example, a value of 20
            // there with a roll of 3 highlights 20 - 1 + 3 = 22.
            if (_roomSession.GameMode == GameMode.GangWars)
            {
                pGangster.HighlightTargetTile(pGangster.CurrentTileID + pShellValue);
            }
            else
            {
                pGangster.HighlightTargetTile(_boardSession.positionIndex[pGangster.PositionIndex][pGangster.CurrentTileID] - 1 + pShellValue);
            }
            
        }

        /// <summary>
        /// Clears highlights only when more than one controllable id exists; with one piece nothing
        /// is cleared.
        /// </summary>
        public void StopHightlightControllableGangsters()
        {
            if (_teamSession.controllableGangsterIds.Count > 1)
            {
                foreach (IGangster gangster in _teamSession.controllableGangsters)
                {
                    gangster.StopHighlightGangster();
                }
            }
        }

        /// <summary>
        /// Returns null for a home piece. Otherwise it returns a list holding the piece's own tile
        /// when more than one local piece stands on it, or an empty list.
        /// </summary>
        List<Tile> GetTilesWhichHasMoreThanOneGangster(IGangster gangster)
        {
            if (gangster.CurrentTileID == 0)
            {
                return null;
            }

            List<Tile> eligibleTiles = new List<Tile>();
            // Tile ids start at 1 above home, so tile id n sits at board index n - 1.
            Tile eligibleTile = _boardSession.GetTileAt(gangster.CurrentTileID - 1);
            List<IGangster> localGangster = eligibleTile.GetLocalGangsterOnTile();

            if (localGangster.Count > 1 && !eligibleTiles.Contains(eligibleTile))
            {
                eligibleTiles.Add(eligibleTile);
                notToShowBubbleGnagsterList.Add(gangster);
            }
            return eligibleTiles;
        }

        public void Network_OnTurnEventReceive(TurnResponse pTurnResponse)
        {
            // One-time screen setup on the first turn of a game; later turns skip it until
            // m_UnloadItems resets the flag.
            if(IsFirstTime)
            {
                IsFirstTime = false;
                GamePlayScreen.Instance.Init();
                GangsterSelectionPopup.Instance.Init();
                GamePlayScreen.Instance.LoadPlayersOnScreen(_teamSession.Allplayers);
                FindObjectOfType<AudioManager>().PlaySound("Gameplay");
                GamePlayUIController.gamePlayController.HideLoading();
            }

            // Stored before the replacement check, which reads playerTypes from this field.
            _turnResponse = pTurnResponse;
            // Games against the computer skip the replacement check.
            if (_roomSession.GameType != GameType.PlayerVsAI)
            {
                m_CheckForPlayerReplacedByAI(pTurnResponse.playerTurn);
            }

            string tempDebugger = "[";
            foreach(IGangster gangster in _teamSession.controllableGangsters)
            {
                tempDebugger = tempDebugger + gangster.GangsterID + ", ";
            }
            tempDebugger += "]";
        }
        
        /// <summary>
        /// Runs only on other players' turns, and the first call stores the player types as a
        /// baseline. Later calls compare each id with it. A changed local id ends the game as a
        /// loss and disconnects at once. Changed ids of other players have their names joined with
        /// spaces, the baseline is replaced, and the UI is told, with false passed only for
        /// GangWars Clan_Tag games.
        /// </summary>
        void m_CheckForPlayerReplacedByAI(string pplayerTurn)
        {
           
            if (pplayerTurn != _roomSession.LocalPlayerId)
            {
                string playerReplacedNames = string.Empty;
                bool isOtherPlayerReplaced = false;

                if (_allPlayerType.Count == 0)
                {
                    _allPlayerType = _turnResponse.playerTypes;
                }
                else
                {
                    foreach (string playerId in _turnResponse.playerTypes.Keys)
                    {
                        if (_allPlayerType[playerId] != _turnResponse.playerTypes[playerId])
                        {
                            if (playerId != _roomSession.LocalPlayerId)
                            {
                                playerReplacedNames += _teamSession.AllPlayersName[playerId];
                                isOtherPlayerReplaced = true;
                            }
                            else if(playerId == _roomSession.LocalPlayerId)
                            {
                                GamePlayUIController.gamePlayController.ResetPopups();
                                GamePlayUIController.gamePlayController.OnLose(0, 0, 0, 0);
                                SocketServerManager.GetInstance.DisconnectSocket();
                                return;
                            }
                            playerReplacedNames += " ";
                        }
                    }
                    if (isOtherPlayerReplaced)
                    {
                        // The baseline is refreshed only after another player changes, so the same
                        // change is not reported on the next turn.
                        _allPlayerType = _turnResponse.playerTypes;
                        if (_roomSession.GameMode == GameMode.GangWars && _roomSession.GameType == GameType.Clan_Tag)
                        {
                            GamePlayUIController.gamePlayController.OnOtherPlayerReplacedByAI(playerReplacedNames, false);
                        }
                        else
                        {
                            GamePlayUIController.gamePlayController.OnOtherPlayerReplacedByAI(playerReplacedNames, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks one piece to show the chat bubble, by mode. GangWars PlayerVsPlayer uses the first
        /// piece owned by the sender. GangWars Clan_Tag picks a random piece of the local or
        /// opponent team by the message's teamId. Battle4Way picks from the sender team's pieces
        /// that are below the castle. Other mode and type pairs show nothing.
        /// </summary>
        public void Network_OnMessageBoardcastEventReceive( MessageResponse pMessageresponse)
        {
            string bubbleSource = string.Empty;

            if (_roomSession.GameMode == GameMode.GangWars && _roomSession.GameType == GameType.PlayerVsPlayer)
            {
                foreach (IGangster gangster in _teamSession.allGangsters)
                {
                    if (pMessageresponse.playerId == gangster.OwnerID)
                    {
                        gangster.PopMessage(pMessageresponse.msgIndex, bubbleSource);
                        break;
                    }

                }
            }
            else if (_roomSession.GameMode == GameMode.GangWars && _roomSession.GameType == GameType.Clan_Tag)
            {
                if (pMessageresponse.teamId == _roomSession.LocalPlayerTeam)
                {

                    // minimum logic of sending any random gangster
                    IGangster gangster = _teamSession.myTeamGangster[UnityEngine.Random.Range(0, _teamSession.myTeamGangster.Count)];
                    gangster.PopMessage(pMessageresponse.msgIndex, bubbleSource);

                }
                else
                {
                    // Unity's integer Random.Range excludes its upper bound, so for a non-empty
                    // list the index stays inside the list.
                    IGangster gangster = _teamSession.opponentTeamGangster[UnityEngine.Random.Range(0, _teamSession.opponentTeamGangster.Count)];
                    gangster.PopMessage(pMessageresponse.msgIndex, bubbleSource);
                }
            }


            if (_roomSession.GameMode == GameMode.Battle4Way)
            {
                List<IGangster> tempOnBoardGangsters = new List<IGangster>();
                // This picks a random piece of the sending team that has not reached the castle;
                // when all have, no bubble is shown.
                foreach (IGangster gangster in _teamSession.AllTeamsGangster[pMessageresponse.teamId])
                {
                    if (gangster.CurrentTileID < _boardSession.GetTotalTileCount())
                    {
                        tempOnBoardGangsters.Add(gangster);
                    }
                }
                if (tempOnBoardGangsters.Count > 0)
                {
                    IGangster onBoardGangster = tempOnBoardGangsters[UnityEngine.Random.Range(0, tempOnBoardGangsters.Count)];
                    onBoardGangster.PopMessage(pMessageresponse.msgIndex, bubbleSource);
                }
            }
        }

        public void LoadSession()
        {
            // Fetches the peer sessions; this must run before any roll, turn or chat event reaches
            // this session.
            _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
            _teamSession = (TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
            _networkSession = (NetworkSession)SessionsManager.Main.GetSessionType<NetworkSession>();
            _boardSession = (BoardSession)SessionsManager.Main.GetSessionType<BoardSession>();
        }

        public void StartSession()
        {

        }

        public void UnloadSession()
        {
            // Removes the handler added in InitSession, then resets the per-game state.
            ShellMechanics.Main.OnShellRollComplete -= ShellMechanics_Main_OnShellRolled;
            m_UnloadItems();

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

        /// <summary>
        /// Resets the player type baseline and the first-turn flag for the next game;
        /// notToShowBubbleGnagsterList and _turnResponse are kept.
        /// </summary>
        private void m_UnloadItems()
        {
            if (_allPlayerType != null)
            {
                _allPlayerType = new Dictionary<string, int>();
            }
            IsFirstTime = true;
        }
        #region HELPERS_METHODS
        #endregion
    }


}
