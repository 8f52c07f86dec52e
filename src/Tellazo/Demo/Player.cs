/*
 * Holds one demo player's player id, team id, AI flag and coin ids. The constructor sets all four,
 * and they stay writable afterwards. The coin list is kept as the very instance the caller passed
 * in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tellazo.Demo
{
    /// <summary>
    /// Any Player either local or opponent 
    /// </summary>
    public class Player 
    {
        public Player(string pPlayerId, string pTeamId, bool pisAi, List<string> pCoinIDs)
        {
            PlayerId = pPlayerId;
            TeamId = pTeamId;
            isAi = pisAi;
            CoinIDs = pCoinIDs;
        }

        public string PlayerId { get; set; }
        public string TeamId { get; set; }
        public bool isAi { get; set; }
        public List<string> CoinIDs { get; set; }
    }
}
