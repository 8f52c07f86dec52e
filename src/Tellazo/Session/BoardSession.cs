using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tellazo.Session
{
    /// <summary>
    /// The board of the match: the tile path of the active board (TileManager), each seat's path
    /// over it, and the playback of every turn the server sends: the other player's throw, the
    /// move, the kills, the hand-over to the next player and the result.
    /// </summary>
    public class BoardSession : MonoBehaviour, ISession
    {
        #region METHODS

        RoomSession _roomSession;
        TeamSession _teamSession;
        GameplaySession _gameplaySession;
        TileManager _tileManager;
        Queue<TurnResponse> _pendingTurns = new Queue<TurnResponse>();
        bool _isPlayingTurn;
        int _localThrowCount;

        /// <summary>
        /// ShellRoll scripts the local throws of the Gang Wars tutorial; the tutorial ends after the last.
        /// </summary>
        const int TUTORIAL_THROWS = 5;

        /// <summary>
        /// Battle 4 Way: positionIndex[seat][step - 1] is the one-based board tile of a seat's step.
        /// Seat 0 (the local team) walks the tiles in order: the outer ring 1-16, the inner ring
        /// 17-24, the centre 25. Each next seat starts a quarter turn further round both rings.
        /// </summary>
        public List<List<int>> positionIndex;

        #endregion

        #region INTERFACE_METHODS
        public void InitSession(SessionInitData pSessionInitData)
        {
            positionIndex = new List<List<int>>();
            for (int seat = 0; seat < 4; seat++)
            {
                List<int> path = new List<int>();
                for (int step = 0; step < 25; step++)
                {
                    if (step < 16)
                    {
                        path.Add((step + 4 * seat) % 16 + 1);
                    }
                    else if (step < 24)
                    {
                        path.Add((step - 16 + 6 * seat) % 8 + 17);
                    }
                    else
                    {
                        path.Add(25);
                    }
                }
                positionIndex.Add(path);
            }
            ShellMechanics.Main.OnShellRollComplete += ShellMechanics_Main_OnShellRolled;
        }

        public void LoadSession()
        {
            _roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
            _teamSession = (TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
            _gameplaySession = (GameplaySession)SessionsManager.Main.GetSessionType<GameplaySession>();
        }

        public void StartSession()
        {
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

        public void UnloadSession()
        {
            ShellMechanics.Main.OnShellRollComplete -= ShellMechanics_Main_OnShellRolled;
            StopAllCoroutines();
            _pendingTurns.Clear();
            _isPlayingTurn = false;
            _localThrowCount = 0;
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
        /// Zero-based: tile id t is GetTileAt(t - 1).
        /// </summary>
        public Tile GetTileAt(int pIndex)
        {
            return m_GetTileManager().tilepath[pIndex];
        }

        /// <summary>
        /// The path length, which is also the castle tile: 36 in Gang Wars, 25 in Battle 4 Way.
        /// </summary>
        public int GetTotalTileCount()
        {
            return m_GetTileManager().GetTotalTileCount;
        }

        /// <summary>
        /// Turns are played one after another, from the frame after they arrive, so GameplaySession
        /// has set up the screen on the first turn before it is shown.
        /// </summary>
        public void Network_OnTurnEventReceive(TurnResponse pTurnResponse)
        {
            _pendingTurns.Enqueue(pTurnResponse);
        }

        void Update()
        {
            if (!_isPlayingTurn && _pendingTurns.Count > 0)
            {
                _isPlayingTurn = true;
                StartCoroutine(m_PlayTurn(_pendingTurns.Dequeue()));
            }
        }

        /// <summary>
        /// The local throw was already shown on this device; the throw panel closes with it.
        /// </summary>
        private void ShellMechanics_Main_OnShellRolled(int pShellValue)
        {
            GamePlayUIController.gamePlayController.EnableShellMechanic(false);
        }

        IEnumerator m_PlayTurn(TurnResponse pTurn)
        {
            string localPlayerId = _roomSession.LocalPlayerId;
            int totalTiles = GetTotalTileCount();
            GamePlayUIController.gamePlayController.StopTimmer();

            if (pTurn.lastPlayerTurn == localPlayerId)
            {
                m_ResetSelection();
                if (pTurn.diceValue != 0)
                {
                    _localThrowCount++;
                }
            }

            // The throw of the player who just played. A value of 0 is a missed turn.
            if (!string.IsNullOrEmpty(pTurn.lastPlayerTurn))
            {
                if (pTurn.diceValue == 0)
                {
                    if (pTurn.lastPlayerTurn == localPlayerId)
                    {
                        ShellMechanics.Main.EnableShellMechanism(false);
                        GamePlayUIController.gamePlayController.EnableShellMechanic(false);
                        GamePlayUIController.gamePlayController.OnTurnMiss();
                    }
                }
                else if (pTurn.lastPlayerTurn != localPlayerId)
                {
                    bool isThrown = false;
                    ShellMechanics.Main.OnPlayerShellRoll((int)pTurn.diceValue, delegate { isThrown = true; });
                    while (!isThrown)
                    {
                        yield return null;
                    }
                }
            }

            // The moved piece walks to its new tile, then shoots the pieces it sent home.
            IGangster mover = m_GetGangster(pTurn.lastMovedGangsterId);
            if (mover != null && pTurn.gangstersPositions.ContainsKey(mover.GangsterID))
            {
                int target = (int)pTurn.gangstersPositions[mover.GangsterID];
                bool isMoved = false;
                mover.MoveToTile(target, target == totalTiles, false, delegate (bool pIsMoved) { isMoved = true; });
                while (!isMoved)
                {
                    yield return null;
                }
            }

            if (pTurn.killedGangstersIds.Count > 0)
            {
                if (mover != null)
                {
                    bool isShot = false;
                    mover.KillGangster(delegate { isShot = true; });
                    while (!isShot)
                    {
                        yield return null;
                    }
                }
                float dieTime = 0;
                foreach (string gangsterId in pTurn.killedGangstersIds)
                {
                    IGangster victim = m_GetGangster(gangsterId);
                    victim.Dead();
                    dieTime = Mathf.Max(dieTime, victim.GetDieAnimLength());
                }
                yield return new WaitForSeconds(dieTime);
                foreach (string gangsterId in pTurn.killedGangstersIds)
                {
                    m_GetGangster(gangsterId).MoveToHome();
                }
            }

            // Any other piece not where the server has it (a rejoin, a team sent home) is placed
            // there at once.
            foreach (KeyValuePair<string, double> position in pTurn.gangstersPositions)
            {
                IGangster gangster = m_GetGangster(position.Key);
                int target = (int)position.Value;
                if (gangster == null || target == m_GetOwnTile(gangster))
                {
                    continue;
                }
                if (target == 0)
                {
                    gangster.MoveToHome();
                    continue;
                }
                gangster.MoveToTile(target, target == totalTiles, true, delegate (bool pIsMoved) { });
                if (target == totalTiles)
                {
                    ((MonoBehaviour)gangster).gameObject.SetActive(false);
                }
            }

            m_UpdateTiles();

            GamePlayScreen.Instance.ChangePlayerTurn(pTurn.playerTurn);
            if (pTurn.playerTotalPoint.ContainsKey(localPlayerId))
            {
                GamePlayScreen.Instance.UpdatePoints(pTurn.playerTotalPoint[localPlayerId]);
            }
            if (LiveStandingPopup.Instance != null && LiveStandingPopup.Instance.gameObject.activeInHierarchy)
            {
                // Its rows are made by the first Init.
                LiveStandingPopup.Instance.Init();
                LiveStandingPopup.Instance.UpdateRank(pTurn.playerTotalPoint.OrderByDescending(p => p.Value).ToDictionary(p => p.Key, p => p.Value));
            }

            if (pTurn.winners.Count > 0 || (GameManager.Main.IsTutorialMode && _roomSession.GameMode == GameMode.GangWars && _localThrowCount == TUTORIAL_THROWS))
            {
                // The match is over: _isPlayingTurn stays set, so no later turn is played.
                m_OnGameEnd(pTurn);
                yield break;
            }
            GamePlayUIController.gamePlayController.ResetShellValue();
            GamePlayUIController.gamePlayController.StartTimmer();
            if (pTurn.playerTurn == localPlayerId)
            {
                ShellMechanics.Main.EnableShellMechanism(true);
                GamePlayUIController.gamePlayController.EnableShellMechanic(true);
            }
            _isPlayingTurn = false;
        }

        /// <summary>
        /// The Gang Wars tutorial ends (after its scripted throws or a winner) with its own popup,
        /// which returns to the menu for the Battle 4 Way part.
        /// </summary>
        void m_OnGameEnd(TurnResponse pTurn)
        {
            string localPlayerId = _roomSession.LocalPlayerId;
            if (GameManager.Main.IsTutorialMode && _roomSession.GameMode == GameMode.GangWars)
            {
                GameManager.Main.IsGangwarsTutorialDone = true;
                PopupFactory.Instance.Activate<TutorialOneCompletePopup>();
                return;
            }
            if (pTurn.winners.Contains(localPlayerId))
            {
                GamePlayUIController.gamePlayController.OnWin(pTurn.playerRank[localPlayerId], pTurn.playerUpdatedXp[localPlayerId], pTurn.playerUpdatedDiamonds[localPlayerId], pTurn.playerHomePoints[localPlayerId], pTurn.playerKillPoints[localPlayerId]);
            }
            else
            {
                GamePlayUIController.gamePlayController.OnLose(pTurn.playerUpdatedXp[localPlayerId], pTurn.playerUpdatedDiamonds[localPlayerId], pTurn.playerHomePoints[localPlayerId], pTurn.playerKillPoints[localPlayerId]);
            }
        }

        /// <summary>
        /// Clears what the last local choice left on: the selection buttons, pulses, target markers,
        /// number bubbles and head counts.
        /// </summary>
        void m_ResetSelection()
        {
            GangsterSelectionPopup.Instance.ResetHighlightingGangsters();
            _gameplaySession.StopHightlightControllableGangsters();
            foreach (IGangster gangster in _teamSession.controllableGangsters)
            {
                gangster.IsSelectable = false;
                gangster.DeselectSelectable();
                gangster.DisableHighlightTargetTile();
                gangster.HideBubble();
            }
            foreach (Tile tile in m_GetTileManager().tilepath)
            {
                tile.HideHeadCountPopup();
            }
        }

        /// <summary>
        /// Refills each tile's piece list and spreads the pieces that share a tile over its slots.
        /// </summary>
        void m_UpdateTiles()
        {
            int totalTiles = GetTotalTileCount();
            foreach (Tile tile in m_GetTileManager().tilepath)
            {
                tile.GangstersOnTile = new List<IGangster>();
            }
            foreach (IGangster gangster in _teamSession.allGangsters)
            {
                int ownTile = m_GetOwnTile(gangster);
                if (ownTile > 0 && ownTile < totalTiles)
                {
                    m_GetBoardTile(gangster).GangstersOnTile.Add(gangster);
                }
            }
            foreach (Tile tile in m_GetTileManager().tilepath)
            {
                for (int i = 0; i < tile.GangstersOnTile.Count; i++)
                {
                    tile.GangstersOnTile[i].MoveToAlternatePosition(i % 5, tile);
                }
            }
        }

        /// <summary>
        /// A piece's step on its own path (0 home, the tile count at the castle). Gang Wars enemies
        /// hold the board's numbering, which runs the other way (home 37).
        /// </summary>
        int m_GetOwnTile(IGangster pGangster)
        {
            if (_roomSession.GameMode == GameMode.GangWars && pGangster.IsEnenmy)
            {
                return GetTotalTileCount() + 1 - pGangster.CurrentTileID;
            }
            return pGangster.CurrentTileID;
        }

        Tile m_GetBoardTile(IGangster pGangster)
        {
            if (_roomSession.GameMode == GameMode.GangWars)
            {
                return GetTileAt(pGangster.CurrentTileID - 1);
            }
            return GetTileAt(positionIndex[pGangster.PositionIndex][pGangster.CurrentTileID - 1] - 1);
        }

        IGangster m_GetGangster(string pGangsterId)
        {
            foreach (IGangster gangster in _teamSession.allGangsters)
            {
                if (gangster.GangsterID == pGangsterId)
                {
                    return gangster;
                }
            }
            return null;
        }

        /// <summary>
        /// Found on first use, after BoardSelection has left only the mode's board active.
        /// </summary>
        TileManager m_GetTileManager()
        {
            if (_tileManager == null)
            {
                _tileManager = TileManager.GetInstance;
            }
            return _tileManager;
        }
    }
}
