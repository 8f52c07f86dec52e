/*
 * Holds one match's room settings, copied from the init data in InitSession and read by the other
 * sessions. The private setters mean only this class changes them, and the remaining lifecycle
 * methods do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tellazo.Session
{
    public class RoomSession : MonoBehaviour, ISession
    {
        /// <summary>
        /// Kept as text from the init data's RoomId; NetworkSession converts it back with
        /// Convert.ToInt32 on each emit.
        /// </summary>
        public string RoomID { get; private set; }
        public string RoomType { get; private set; }
        public string LocalPlayerTeam { get; private set; }
        public string LocalPlayerId { get; private set; }
        public GameMode GameMode { get; private set; }
        public GameType GameType { get; private set; }
        public int ParticipationXpReward { get; private set; }
        public int GameTotalTresure { get; private set; }
        /// <summary>
        /// Filled from the init data's opponentTeamPositionIndex; like the other reference
        /// properties, it is null until InitSession runs.
        /// </summary>
        public Dictionary<string, int> BattleWayTeamPositionIndex { get; private set; }

        #region INTERFACE_METHODS
        /// <summary>
        /// Must run before any other session reads room data, and a later call overwrites every
        /// property.
        /// </summary>
        public void InitSession(SessionInitData pSessionInitData)
        {
            RoomID = pSessionInitData.RoomId.ToString();
            LocalPlayerId = pSessionInitData.PlayerId;
            LocalPlayerTeam = pSessionInitData.TeamId;
            GameMode = pSessionInitData.GameMode;
            GameType = pSessionInitData.GameType;
            RoomType = pSessionInitData.RoomType;
            ParticipationXpReward = pSessionInitData.xp_reward;
            GameTotalTresure = pSessionInitData.treasure;
            BattleWayTeamPositionIndex = pSessionInitData.opponentTeamPositionIndex;
        }

        public void LoadSession()
        {

        }

        public void StartSession()
        {

        }

        public void UnloadSession()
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
    }

}
