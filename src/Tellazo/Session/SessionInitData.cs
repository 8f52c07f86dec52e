using System.Collections.Generic;

namespace Tellazo.Session
{
    /// <summary>
    /// Data receieved by each session when it is initialized from Room Session
    /// </summary>
    public class SessionInitData
    {
        /// <summary>
        /// TeamSession reads myTeam and opponentTeam and casts each entry to TeamInitInfo. An entry
        /// of another InitModelBase type throws there.
        /// </summary>
        public int RoomId { get; set; }
        public string PlayerId { get; set; }
        public string TeamId { get; set; }
        public GameMode GameMode { get; set; }
        public GameType GameType { get; set; }
        public BattleType BattleType { get; set; }
        public FriendlyBattleType Friendly_Battle_type { get; set; }
        public string RoomType { get; set; }

        public int treasure { get; set; }
        public int xp_reward { get; set; }

        // Local player model representation
        public InitModelBase PlayerInforData { get; set; }

        // local team model representation
        public InitModelBase myTeam { get; set; }

        // opponent team model representation
        public List<InitModelBase> opponentTeam;

        // opponent team players position index (useful for battle way)
        public Dictionary<string, int> opponentTeamPositionIndex;
    }
}
