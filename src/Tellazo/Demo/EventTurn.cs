using System.Collections.Generic;
using UnityEngine;

namespace Tellazo.Demo
{
    /// <summary>
    /// Public ID for an event handle  may it  be the server time to decide 
    /// who will play his her turn
    /// </summary>
    public class EventTurn
    {
        /// <summary>
        /// The player whose turn it is and each coin's position keyed by coin id.
        /// </summary>
        public EventTurn(string pPlayerTurn, Dictionary<string, int> pPosition)
        {
            PlayerTurn = pPlayerTurn;
            // Stores the caller's dictionary, so later changes by the caller show here.
            CoinPosition = pPosition;
        }

        public string PlayerTurn { get; set; }
        public Dictionary<string, int> CoinPosition { get; set; }
    }
}
