/*
 * Satisfies ISession with every lifecycle and message method left empty. The session manager can
 * create, load, pause, resume and unload it alongside the other sessions, while it holds no state
 * and reacts to no call.
 */
using UnityEngine;

namespace Tellazo.Session
{
    public class PlayerSession : MonoBehaviour, ISession
    {
        #region METHODS

      

        #endregion

        #region INTERFACE_METHODS
        /// <summary>
        /// Ignores its init data; nothing is stored.
        /// </summary>
        public void InitSession(SessionInitData pSessionInitData)
        {
        }

        public void LoadSession()
        {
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
