using UnityEngine;

namespace Tellazo.Demo
{
    /// <summary>
    ///  class for actual decis the Dice has made
    /// </summary>
    public class DiceDecision
    {
        /// <summary>
        /// The dice value and the chosen coin for one player in a single move.
        /// </summary>
        public DiceDecision(string pPlayerID, string pCoinID, int pDiceValue)
        {
            PlayerID = pPlayerID;
            CoinID = pCoinID;
            DiceValue = pDiceValue;
        }

        public string PlayerID { get; set; }
        public string CoinID { get; set; }
        public int DiceValue { get; set; }
    }
}
