
/*
 * Game session lifecycle contract. It covers init with data, load, start, pause and resume, game
 * over, hold, unload and terminate, plus handlers for session and network messages.
 */
namespace Tellazo.Session
{
    public interface ISession
    {
        void InitSession(SessionInitData pSessionInitData);
        void LoadSession();
        void StartSession();
        void PauseSession();
        void ResumeSession();
        void OnGameOver(SessionResult pSessionResult);
        void Hold();
        void UnloadSession();
        void TerminateSession();
        void OnSessionMessageRecieve(SessionMessage pSessionMsg);
        void OnNetworkMessageRecieve(NetworkMessage pNWMsg);
    }
}
