using UnityEngine;

namespace Tellazo.PlayerProfile
{
    /// <summary>
    /// This is a Active player profile class responsible for caching the active player profile informations
    /// </summary>
    public class ActivePlayerProfile
    {
        // Singleton instance of an active clan profile
        private static ActivePlayerProfile curPlayerProfle;

        // Active player profile bucket instance
        private ActivePlayerProfileBucket activePlayerProfileBucket = new ActivePlayerProfileBucket();

        /// <summary>
        /// Property public statc method responsible for returning singleton instance
        /// or instantiating the instance if not exist
        /// </summary>
        public static ActivePlayerProfile Main
        {
            // Created on first access with empty defaults, so readers before any login see zeros
            // and nulls.
            get
            {
                if (curPlayerProfle == null)
                {
                    curPlayerProfle = new ActivePlayerProfile();
                    Debug.Log("Created Active player profile");
                }
                return curPlayerProfle;
            }
        }

        public ActivePlayerProfileBucket ActivePlayerProfileBucket { get { return activePlayerProfileBucket; } }

        /// <summary>
        /// Property returns present clan player profile xp
        /// </summary>
        public int PlayerXP { get { return activePlayerProfileBucket.curXP; } set { activePlayerProfileBucket.curXP = value; } }

        /// <summary>
        /// Property returns present clan player profile level
        /// </summary>
        public int PlayerLevel { get { return activePlayerProfileBucket.curLevel; } set { activePlayerProfileBucket.curLevel = value; } }

        /// <summary>
        /// Property returns present clan player profile money
        /// </summary>
        public int PlayerDiamond { get { return activePlayerProfileBucket.availableCoins; } set { activePlayerProfileBucket.availableCoins = value; } }

        /// <summary>
        /// Property returns present clan member count
        /// </summary>
        public int ClanMemberCount { get { return activePlayerProfileBucket.clanTotalMember; } set { activePlayerProfileBucket.clanTotalMember = value; } }

        /// <summary>
        /// Property returns present active player login type
        /// </summary>
        public bool PlayerLoginType { get { return activePlayerProfileBucket.isGuestUser; } set { activePlayerProfileBucket.isGuestUser = value; } }

        /// <summary>
        /// Property returns present Is Clan admin state
        /// </summary>
        public bool IsClanAdmin { get { return activePlayerProfileBucket.isAClanAdmin; } set { activePlayerProfileBucket.isAClanAdmin = value; } }

        /// <summary>
        /// Propert returns present active player clan id 
        /// </summary>
        public int ClanId { get { return activePlayerProfileBucket.clanId; } set { activePlayerProfileBucket.clanId = value; } }

        /// <summary>
        /// Property returns present active player player name
        /// </summary>
        public string PlayerName { get { return activePlayerProfileBucket.playerName; } set { activePlayerProfileBucket.playerName = value; } }

        /// <summary>
        /// Property returns present active player android token
        /// </summary>
        public string androidPlayerToken { get { return activePlayerProfileBucket.Androidtoken; } set { activePlayerProfileBucket.Androidtoken = value; } }

        /// <summary>
        /// Property returns present active player ios token
        /// </summary>
        public string iosPlayerToken { get { return activePlayerProfileBucket.Iostoken; } set { activePlayerProfileBucket.Iostoken = value; } }
    }

    /// <summary>
    /// This is a Active player profile bucket class responsible for storing the player profile variables which is currently in use
    /// </summary>
    [System.Serializable]
    public class ActivePlayerProfileBucket
    {
        public bool isGuestUser;
        public string playerId;
        public string playerType;
        public string playerName;
        public int availableCoins;
        public int curLevel;
        public int curXP;
        public int clanTotalMember;
        public int availableDiamond;
        public bool isAClanAdmin;
        public int clanId;
        public string Androidtoken;
        public string Iostoken;
    }
}
