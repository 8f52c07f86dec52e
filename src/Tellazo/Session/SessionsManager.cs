/*
 * Creates the game's session components on fixed child objects of "~Root/Sessions", registers each
 * under its type name and drives them through a shared lifecycle. InitSessions adds the room,
 * team, network, board and gameplay sessions before any is initialized. It then gives them all the
 * room's init data, loads them and starts them, each step in registration order. Other public
 * methods fan a single step out to every registered session. RestartSessions tears everything down
 * and runs InitSessions again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tellazo.Session
{
    public class SessionsManager : MonoBehaviour
    {
        private static SessionsManager _instance;

        private Transform _sessionsHolder;
        private Transform _teamSessionHolder;
        private Transform _boardSessionHolder;
        private Transform _networkSessionHolder;
        private Transform _roomSessionHolder;
        private Transform _gamePlaySessionHolder;

        private Dictionary<string, ISession> sessionControllersDict = new Dictionary<string, ISession>();

        public static SessionsManager Main
        {
            get
            {
                // Searches the scene on every access rather than reusing the stored instance. If
                // no manager exists, the new object's Awake runs inside AddComponent and needs the
                // sessions root to exist.
                _instance = GameObject.FindObjectOfType<SessionsManager>();
                
                if (_instance == null)
                {
                    GameObject sessionManager = new GameObject("SessionsManager");
                    sessionManager.AddComponent<SessionsManager>();
                    _instance = sessionManager.GetComponent<SessionsManager>();
                }

                return _instance;
            }
        }

        void Awake()
        {
            // GameObject.Find returns null when "~Root/Sessions" is absent, and the .transform
            // access then throws.
            _sessionsHolder = GameObject.Find("~Root/Sessions").transform;

            InitSessions();
        }

        public void InitSessions()
        {
            m_ConstructHierarchy();

            m_AddISessionInstance<RoomSession>(_roomSessionHolder);
            m_AddISessionInstance<TeamSession>(_teamSessionHolder);
            m_AddISessionInstance<NetworkSession>(_networkSessionHolder);
            m_AddISessionInstance<BoardSession>(_boardSessionHolder);
            m_AddISessionInstance<GameplaySession>(_gamePlaySessionHolder);

            SessionInitData roomInitData = RoomManager.Main.SessionInitData;

            // The dictionary has only had additions since it was last cleared, so it enumerates in
            // insertion order. The room session is initialized first and the gameplay session
            // last, and TeamSession reads the room session during its own init.
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.InitSession(roomInitData);
            }

            LoadSessions();

            StartSessions();
        }

        public void LoadSessions()
        {
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.LoadSession();
            }
        }

        public void StartSessions()
        {
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.StartSession();
            }
        }

        private void m_ConstructHierarchy()
        {
            // Each named child must exist under the sessions root. Transform.Find returns null for
            // a missing name, and the .transform access then throws.
            _roomSessionHolder = _sessionsHolder.Find("RoomSession").transform;
            _teamSessionHolder = _sessionsHolder.Find("TeamSession").transform;
            _networkSessionHolder = _sessionsHolder.Find("NetworkSession").transform;
            _boardSessionHolder = _sessionsHolder.Find("BoardSession").transform;
            _gamePlaySessionHolder = _sessionsHolder.Find("GamePlaySession").transform;
        }

        private void m_DestructHierarchy()
        {
            // Only the per-session holders are cleared. The sessions root found in Awake is kept,
            // so InitSessions can rebuild them later.
            _roomSessionHolder = null;
            _teamSessionHolder = null;
            _networkSessionHolder = null;
            _boardSessionHolder = null;
            _gamePlaySessionHolder = null;
        }

        public void ResumeSessions()
        {
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.ResumeSession();
            }
        }

        public void UnloadSessions()
        {
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.UnloadSession();
            }
        }

        /// <summary>
        /// This method will be called when we are going to battle again
        /// </summary>
        public void RestartSessions()
        {
            UnloadSessions();
            TerminateSessions();
            // Goes through Main, which finds the first SessionsManager in the scene. With a single
            // manager this is this object, and its Awake does not run again.
            SessionsManager.Main.InitSessions();
        }

        public void TerminateSessions()
        {
            // Sessions are told to terminate while still registered and attached, and their
            // components are removed afterwards.
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.TerminateSession();
            }

            // The dictionary entry is removed at once, but Destroy only takes effect at the end of
            // the frame. A restart in the same frame therefore adds a second component next to the
            // one being destroyed, and registers that new one.
            m_RemoveSessionInstance<RoomSession>(_roomSessionHolder);
            m_RemoveSessionInstance<TeamSession>(_teamSessionHolder);
            m_RemoveSessionInstance<NetworkSession>(_networkSessionHolder);
            m_RemoveSessionInstance<BoardSession>(_boardSessionHolder);
            m_RemoveSessionInstance<GameplaySession>(_gamePlaySessionHolder);
            // Emptied anew, so that the sessions added next run in the order they are added, as
            // the first time (removed entries would otherwise be refilled last first).
            sessionControllersDict.Clear();

            // Holders are cleared last because the removal calls above use them.
            m_DestructHierarchy();
        }

        public void OnGameOver(SessionResult.eSessionResultType pResultType)
        {
            SessionResult sessionResult = new SessionResult();
            sessionResult.resultType = pResultType;
            foreach (ISession session in sessionControllersDict.Values)
            {
                session.OnGameOver(sessionResult);
            }
        }

        public ISession GetSessionType<T>() where T : MonoBehaviour
        {
            // Returns null when no session of that type name is registered, for example after
            // TerminateSessions.
            if (sessionControllersDict.ContainsKey(typeof(T).Name))
            {
                return sessionControllersDict[typeof(T).Name];
            }
            return null;
        }

        private void m_AddISessionInstance<T>(Transform pAttachTransform) where T : MonoBehaviour
        {
            if (sessionControllersDict == null)
            {
                sessionControllersDict = new Dictionary<string, ISession>();
            }

            Component component = pAttachTransform.gameObject.AddComponent(typeof(T));
            // Add throws ArgumentException if that type name is already registered. The cast
            // throws InvalidCastException if T does not implement ISession.
            sessionControllersDict.Add(typeof(T).Name, (ISession)component);
        }

        private void m_RemoveSessionInstance<T>(Transform pAttachTransform) where T : MonoBehaviour
        {
            // Only the first component of type T is looked at, and if none is found the dictionary
            // entry stays.
            Component tmpComponent = pAttachTransform.gameObject.GetComponent(typeof(T));
            if (tmpComponent != null)
            {
                Destroy(tmpComponent);

                sessionControllersDict.Remove(typeof(T).Name);
            }
        }
    }
}
