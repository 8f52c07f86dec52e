/*
 * Carries the outcome kind that SessionsManager.OnGameOver sends to every session.
 */
namespace Tellazo.Session
{
    public class SessionResult
    {
        public enum eSessionResultType
        {
            kVictory,
            kDefeat,
            kGainedXP,
            kDraw
        }

        public eSessionResultType resultType { get; set; }
    }
}
