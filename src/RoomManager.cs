/*
 * Keeps one persistent RoomManager object that holds the current match's SessionInitData and fills
 * it in as the room flow goes on. RoomScreen records the game type, mode and room name through
 * GameDetails, then the join response through OnJoinRoom. The two room-detail handlers sort each
 * listed player into the local team or an opponent team by comparing team ids with the stored
 * TeamId, so OnJoinRoom must run before them. A clan start only stores a room id in tempRoomId,
 * and playerCount counts every player that either detail handler adds.
 */
using Tellazo.Communication.Server;
using Tellazo.Session;
using System.Collections.Generic;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    /// <summary>
    /// Clan room id from the last OnClanStart; it is kept apart from SessionInitData.RoomId, which
    /// only OnJoinRoom sets.
    /// </summary>
    public int tempRoomId;
    SessionInitData _sessionInitData;
    public SessionInitData SessionInitData { get { return _sessionInitData; } }
    /// <summary>
    /// Running total of players sorted by the detail handlers; nothing here resets it, so two
    /// four-player lists give 8.
    /// </summary>
    public int playerCount;
    private static RoomManager _roomManager;

    /// <summary>
    /// Lazy singleton accessor. The first read creates a GameObject named ~RoomManager and adds
    /// this component; Awake runs inside AddComponent and marks the object to survive scene loads.
    /// The first read then gives it fresh session data, and later reads return the same instance.
    /// </summary>
    public static RoomManager Main
    {
        get
        {
            if (_roomManager == null)
            {
                GameObject roomCreator = new GameObject("~RoomManager");
                roomCreator.AddComponent<RoomManager>();
                _roomManager = roomCreator.GetComponent<RoomManager>();
                _roomManager.InitSessionData();
            }
            return _roomManager;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
    /// <summary>
    /// Replaces the session data with an empty object, dropping the ids and team lists gathered so
    /// far.
    /// </summary>
    public void InitSessionData()
    {
        _sessionInitData = new SessionInitData();
    }

    /// <summary>
    /// Overwrites mode, type and RoomType; roomName defaults to null, and a null argument clears
    /// RoomType.
    /// </summary>
    public void GameDetails(GameType type, GameMode mode, string roomName = null)
    {
        _sessionInitData.GameMode = mode;
        _sessionInitData.GameType = type;
        _sessionInitData.RoomType = roomName;
    }
    public void OnClanStart(int roomId)
    {
        tempRoomId = roomId;
    }
    /// <summary>
    /// Stores the ids of the joined room; the TeamId set here is what both detail handlers compare
    /// against, so call this before them.
    /// </summary>
    public void OnJoinRoom(int roomId, string playerId, string teamId)
    {
        _sessionInitData.RoomId = roomId;
        _sessionInitData.PlayerId = playerId;
        _sessionInitData.TeamId = teamId;
    }
    /// <summary>
    /// Merges the room's players into session data. A player whose team_id equals TeamId is
    /// appended to myTeam, which is created on first use. Any other player goes to the opponent
    /// entry with the same team id, or to a new TeamInitInfo added to opponentTeam. Example: with
    /// local team A and players A, A, B, C, myTeam gets two teammates, opponentTeam gets two
    /// one-player teams, and playerCount rises by 4. Entries are only appended, so sending the same
    /// list again adds the players a second time.
    /// </summary>
    public void OnGetRoomDetail(List<RoomPlayer> pRoomplayers)
    {
        foreach (RoomPlayer item in pRoomplayers)
        {
            if (item.team_id == _sessionInitData.TeamId)
            {
                TeamInitInfo newInfo = null;
                if (_sessionInitData.myTeam == null)
                {
                    newInfo = new TeamInitInfo();
                    newInfo.TeamId = item.team_id;
                }
                else
                {
                    // myTeam is typed as a base model; this cast requires it to hold a
                    // TeamInitInfo.
                    newInfo = (TeamInitInfo)_sessionInitData.myTeam;
                }
                if (newInfo.Teammates == null)
                {
                    newInfo.Teammates = new List<TeamPlayerInfo>();
                }
                var tempinfo = new TeamPlayerInfo();
                playerCount++;
                tempinfo.playerId = item.player_id;
                tempinfo.playerName = item.user_name;
                // Copies coin_control into a new list, so the session keeps its own list apart
                // from the response item's collection.
                tempinfo.controllebleGangsterNames = new List<string>(item.coin_control);

                newInfo.Teammates.Add(tempinfo);
                _sessionInitData.myTeam = newInfo;
            }
            else
            {
                bool teamFound = false;
                if (_sessionInitData.opponentTeam == null)
                {
                    _sessionInitData.opponentTeam = new List<InitModelBase>();
                }
                // foreach casts each opponent entry to TeamInitInfo, so the list may hold only
                // that type; break stops at the first team whose id matches.
                foreach (TeamInitInfo team in _sessionInitData.opponentTeam)
                {
                    if (team.TeamId == item.team_id)
                    {
                        var tempinfo = new TeamPlayerInfo();
                        tempinfo.playerId = item.player_id;
                        tempinfo.playerName = item.user_name;
                        tempinfo.controllebleGangsterNames = new List<string>(item.coin_control);

                        team.Teammates.Add(tempinfo);
                        teamFound = true;
                        playerCount++;
                        break;
                    }
                }
                // No opponent team with this id yet, so a new one is created holding just this
                // player.
                if (!teamFound)
                {
                    var tempInfo = new TeamInitInfo();
                    tempInfo.TeamId = item.team_id;
                    tempInfo.Teammates = new List<TeamPlayerInfo>();
                    var playerinfo = new TeamPlayerInfo();
                    playerinfo.playerId = item.player_id;
                    playerinfo.playerName = item.user_name;
                    playerinfo.controllebleGangsterNames = new List<string>(item.coin_control);
                    tempInfo.Teammates.Add(playerinfo);
                    _sessionInitData.opponentTeam.Add(tempInfo);
                    playerCount++;
                }
            }
        }
    }
    /// <summary>
    /// Sorts players the same way as OnGetRoomDetail, but for clan room lists of RoomPlayerList
    /// items. It also logs the team ids and each player's controllable names. Team lists and
    /// playerCount accumulate across calls in the same way.
    /// </summary>
    public void OnClanRequestGetDetail(List<RoomPlayerList> pRoomplayers)
    {
        Debug.Log("On room Get detail");
        foreach (RoomPlayerList item in pRoomplayers)
        {
            Debug.Log("item.team_id" + item.team_id);
            Debug.Log("sessiondata.teamid" + _sessionInitData.TeamId);
            if (item.team_id == _sessionInitData.TeamId)
            {
                TeamInitInfo newInfo = null;
                if (_sessionInitData.myTeam == null)
                {
                    newInfo = new TeamInitInfo();
                    newInfo.TeamId = item.team_id;
                }
                else
                {
                    newInfo = (TeamInitInfo)_sessionInitData.myTeam;
                }
                if (newInfo.Teammates == null)
                {
                    newInfo.Teammates = new List<TeamPlayerInfo>();
                }
                var tempinfo = new TeamPlayerInfo();
                tempinfo.playerId = item.player_id;
                tempinfo.playerName = item.user_name;
                playerCount++;
                tempinfo.controllebleGangsterNames = new List<string>(item.coin_control);

                foreach (var controllebleGangsters in tempinfo.controllebleGangsterNames)
                {
                    Debug.Log("controllable gangster:  " + controllebleGangsters);
                }

                newInfo.Teammates.Add(tempinfo);
                _sessionInitData.myTeam = newInfo;
                Debug.Log("@@@my team info: my team id " + newInfo.TeamId + "\n playername : " + tempinfo.playerId);
            }
            else
            {
                bool teamFound = false;
                if (_sessionInitData.opponentTeam == null)
                {
                    _sessionInitData.opponentTeam = new List<InitModelBase>();
                }
                foreach (TeamInitInfo team in _sessionInitData.opponentTeam)
                {
                    if (team.TeamId == item.team_id)
                    {
                        var tempinfo = new TeamPlayerInfo();
                        tempinfo.playerId = item.player_id;
                        tempinfo.playerName = item.user_name;
                        tempinfo.controllebleGangsterNames = new List<string>(item.coin_control);

                        playerCount++;

                        team.Teammates.Add(tempinfo);
                        teamFound = true;
                        break;
                    }
                }
                if (!teamFound)
                {
                    var tempInfo = new TeamInitInfo();
                    tempInfo.TeamId = item.team_id;
                    tempInfo.Teammates = new List<TeamPlayerInfo>();
                    var playerinfo = new TeamPlayerInfo();
                    playerinfo.playerId = item.player_id;
                    playerinfo.playerName = item.user_name;
                    playerinfo.controllebleGangsterNames = new List<string>(item.coin_control);
                    playerCount++;
                    tempInfo.Teammates.Add(playerinfo);
                    _sessionInitData.opponentTeam.Add(tempInfo);
                }
            }
        }
    }
}
