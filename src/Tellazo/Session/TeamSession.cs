/*
 * Builds the teams for a battle from the session init data. It creates one Team component for the
 * local team and one per opponent entry, each on its own child object, then fills them through
 * Team.CreatePlayers. In GangWars mode, opponents map to team slots by list position; otherwise
 * slots follow the RoomSession's battle-way position keys. UnloadSession destroys the team objects
 * and drops the gangster and player lists, and most other callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using static RoomManager;


namespace Tellazo.Session
{
    public class TeamSession : MonoBehaviour, ISession
    {
        private GameObject _myTeamHolder;
        private List<GameObject> _opponentTeamHolder = new List<GameObject>();
        private RoomSession _roomSession;

        public List<IGangster> allGangsters = new List<IGangster>();
        public List<IGangster> myTeamGangster=new List<IGangster>();
        public List<IGangster> opponentTeamGangster = new List<IGangster>();
        public Dictionary<string,List<IGangster>> AllTeamsGangster=new Dictionary<string, List<IGangster>>();
        public List<IGangster> controllableGangsters = new List<IGangster>();
        public List<string> controllableGangsterIds = new List<string>();
        public Dictionary<string,string> AllPlayersName=new Dictionary<string, string>();
        public List<Players> Allplayers=new List<Players>();
        public GangsterColor localgangsterColor;
        public BossGender localBossGender; 
        private Team _myTeam;
        public Team MyTeam => _myTeam;
        private List<Team> _opponentTeam = new List<Team>();
        
        private SessionInitData _receivedData;

        public void InitSession(SessionInitData pSessionInitData)
        {
            // If RoomSession is not registered, the cast yields null and the GameMode read below
            // throws.
            _roomSession = (RoomSession) SessionsManager.Main.GetSessionType<RoomSession>();
            _receivedData = pSessionInitData;
           
            _myTeamHolder= new GameObject("MyTeamHolder");
            _myTeamHolder.transform.SetParent(transform);
            _myTeamHolder.transform.localPosition = Vector3.zero;
            _myTeamHolder.AddComponent<Team>();
            _myTeam = _myTeamHolder.GetComponent<Team>();

            // One holder is made per opponent entry, so _opponentTeam has exactly as many slots as
            // opponentTeam has entries.
            for (int i=0; i< pSessionInitData.opponentTeam.Count; i++)
            {
                
                GameObject opposTeam = new GameObject("OpponentTeamHolder "+i);
                opposTeam.transform.SetParent(transform);
                opposTeam.transform.localPosition = Vector3.zero;
                _opponentTeamHolder.Add(opposTeam);
                opposTeam.AddComponent<Team>();
                _opponentTeam.Add(opposTeam.GetComponent<Team>());
            }

            
            // Throws InvalidCastException unless myTeam is a TeamInitInfo.
            TeamInitInfo myTeamInfo = (TeamInitInfo) pSessionInitData.myTeam;
            _myTeam.IsLocalTeam = true;
           
            _myTeam.CreatePlayers(myTeamInfo);

            if (_roomSession.GameMode == GameMode.GangWars)
            {
                for (var i = 0; i < pSessionInitData.opponentTeam.Count; i++)
                {
                    TeamInitInfo opponentTeamInfo = (TeamInitInfo) pSessionInitData.opponentTeam[i];
                    _opponentTeam[i].IsLocalTeam = false;
                    _opponentTeam[i].CreatePlayers(opponentTeamInfo);
                }
            }
            else
            {
                int count = 0;
                // Slot order follows the key order of BattleWayTeamPositionIndex, not the list
                // order. Example: with keys "p7" then "p3", and opponentTeam holding the p3 team
                // then the p7 team, the p7 team goes to slot 0 and the p3 team to slot 1. A slot
                // whose key matches no team's first player gets no players. A match at a key index
                // past the last slot throws ArgumentOutOfRangeException.
                foreach (string key in _roomSession.BattleWayTeamPositionIndex.Keys)
                {
                    // The typed foreach casts each entry to TeamInitInfo, and each entry needs at
                    // least one teammate for Teammates[0].
                    foreach (TeamInitInfo opponentInfo in pSessionInitData.opponentTeam)
                    {
                        if (key == opponentInfo.Teammates[0].playerId)
                        {
                            _opponentTeam[count].IsLocalTeam = false;
                            _opponentTeam[count].CreatePlayers(opponentInfo);
                        }
                    }

                    count++;
                }
            }
        }

        /// <summary>
        /// ISession member with no work here, since all setup happens in InitSession.
        /// </summary>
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
            // Cleanup happens at unload because TerminateSession is empty, and SessionsManager
            // unloads before it terminates on restart.
            m_UnloadItems();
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
        
        public void Network_OnTurnEventReceive(TurnResponse pTurnResponse)
        {
        }

        /// <summary>
        /// Sets the team id and appends one TeamPlayer per teammate. Each gangster name list is
        /// copied, so later edits to the info do not reach the team. The local player is found by
        /// an exact, case-sensitive match against the room's local player id.
        /// </summary>
        private void m_BuildTeam(TeamInitInfo pTeamInfo, ref Team pTeam)
        {
            pTeam.teamID = pTeamInfo.TeamId;
            foreach (TeamPlayerInfo playerInfo in pTeamInfo.Teammates)
            {
                TeamPlayer tmpPlayer = new TeamPlayer();
                tmpPlayer.Name = playerInfo.playerId;
                if (tmpPlayer.Name.Equals(_roomSession.LocalPlayerId))
                {
                    tmpPlayer.IsLocalPlayer = true;
                }
                tmpPlayer.initialGangsterNames = new List<string>(playerInfo.controllebleGangsterNames);
                pTeam.teamPlayers.Add(tmpPlayer);
            }
        }

        private void m_UnloadItems()
        {
            if (controllableGangsters != null)
            {
                controllableGangsters = null;
            }
            if (_myTeamHolder != null)
            {
                // Destroy takes effect at the end of the frame, so the holder objects still exist
                // for the rest of it.
                Destroy(_myTeamHolder);
            }
            if (_opponentTeamHolder != null)
            {
                foreach (GameObject _item in _opponentTeamHolder)
                {
                    Destroy(_item);
                }
                // From here the holder list and _opponentTeam are null, so InitSession cannot run
                // again on this component. SessionsManager adds a fresh one instead.
                _opponentTeamHolder = null;
            }
            if (_opponentTeam != null)
            {
                _opponentTeam = null;
            }
            if (allGangsters != null)
            {
                allGangsters = null;
            }
            if (AllPlayersName != null)
            {
                AllPlayersName = null;
            }
            if (AllTeamsGangster != null)
            {
                AllTeamsGangster = null;
            }
            
            if (controllableGangsters != null)
            {
                controllableGangsters = null;
            }

            if (Allplayers != null)
            {
                Allplayers = null;
            }
            if (myTeamGangster != null)
            {
                myTeamGangster = null;
            }

            if (opponentTeamGangster != null)
            {
                opponentTeamGangster = null;
            }
            
            // The public lists are null from here on, so code that reads them after unload must
            // check for null.
            _myTeam = null;
            _opponentTeam = null;
        }
    }
}
