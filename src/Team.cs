/*
 * Builds one team at match start. CreatePlayers makes a GameObject with a TeamPlayer for each
 * teammate and records every player's id, name and team in TeamSession. It then fills a
 * GangsterGenerateInfo with prefabs, spawn transforms and a start tile, chosen by whether the team
 * is local and by the room's game mode. Each TeamPlayer spawns its own gangsters from that shared
 * info, with spawn-slot and count variables passed by ref so each player continues where the
 * previous one stopped. A static counter shared by all Team instances gives successive enemy teams
 * different colours outside GangWars, and OnDestroy resets it.
 */
using UnityEngine;
using Tellazo.Demo;
using Tellazo.Session;
using System;
using System.Collections.Generic;

public sealed class Team:MonoBehaviour
{
	/// <summary>
	/// Null until CreatePlayers runs and set back to null in OnDestroy.
	/// </summary>
	public List<TeamPlayer>teamPlayers{get;set;}
	public string teamID;
	public bool IsLocalTeam;
	private Boss _boss = null;
	/// <summary>
	/// Player GameObjects this team created; OnDestroy destroys them.
	/// </summary>
	private List<GameObject> _teamplayersGO = new List<GameObject>();
	private bool isClan = false;
	/// <summary>
	/// Shared by every Team instance: outside GangWars, the first enemy team to call CreatePlayers
	/// sees 0 and gets yellow, the next sees 1 and gets green, the next 2 and blue. A fourth, at 3,
	/// matches no branch and gets no positions or prefabs.
	/// </summary>
	private static int _gangsterPositionIndex = 0;

	void Start () {
		
	}
	
	/// <summary>
	/// Needs RoomSession and TeamSession available from SessionsManager, and IsLocalTeam set before
	/// the call, since the whole prefab choice branches on it.
	/// </summary>
	public void CreatePlayers(TeamInitInfo teamInitInfo)
	{
		RoomSession roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
		teamID = teamInitInfo.TeamId;
		TeamSession teamSession=(TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
		
		teamPlayers = new List<TeamPlayer>();

		foreach(var teammate in teamInitInfo.Teammates)
		{
			Players newPlayerInfo = new Players();
			// The GameObject is named by the player id; a repeated id overwrites the name in
			// AllPlayersName but adds a second entry to Allplayers.
			GameObject playerGO = new GameObject(teammate.playerId);
			playerGO.AddComponent<TeamPlayer>();
			TeamPlayer teamPlayer = playerGO.GetComponent<TeamPlayer>();
			teamPlayer.PlayerId = teammate.playerId;
			teamPlayer.Name = teammate.playerName;
			newPlayerInfo.playerTeam = teamInitInfo.TeamId;
			newPlayerInfo.playerID = teammate.playerId;
			newPlayerInfo.playerName = teammate.playerName;
			teamSession.AllPlayersName[teamPlayer.PlayerId] = teamPlayer.Name;
			// Only the teammate whose id matches the room's local player id is marked local; this
			// later decides who gets selectable gangsters.
			if(teamPlayer.PlayerId.Equals(roomSession.LocalPlayerId))
			{
				teamPlayer.IsLocalPlayer = true;
			}

			//make deepcopy here
			teamPlayer.initialGangsterNames = new List<string>(teammate.controllebleGangsterNames);

			teamPlayers.Add(teamPlayer);
			teamSession.Allplayers.Add(newPlayerInfo);
			_teamplayersGO.Add (playerGO);
		}

		var gangsterGenerateInfo = new GangsterGenerateInfo();

		// The local team is always red; only the spawn transforms differ by mode, and its
		// gangsters start on tile 0.
		if(IsLocalTeam)
		{
			if(roomSession.GameMode == GameMode.GangWars)
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.MyTeamPosition;
			}
			else
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.RedGangsterPosition;
			}
			
			gangsterGenerateInfo.GangsterPrefab = new List<GameObject>();
			teamSession.localgangsterColor = GangsterColor.Red;
			gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.RedFemaleGangsterPrefab);
			gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.RedMaleGangsterPrefab);

			// Range(0,2) on ints excludes the upper bound, so index is 0 or 1; 0 records Male and
			// 1 Female, which only holds if BossPrefab is ordered that way.
			int index = UnityEngine.Random.Range(0,2);
			gangsterGenerateInfo.BossPrefab = ResourceLoader.Main.BossPrefab[index];

			if(index == 0)
			{
				teamSession.localBossGender = BossGender.Male;
			}
			else
			{
				teamSession.localBossGender = BossGender.Female;
			}
			gangsterGenerateInfo.InitTileId = 0;
			gangsterGenerateInfo.IsEnemyGangster = false;
		}
		else
		{
			// A GangWars enemy is green and starts on tile 37 instead of 0.
			if(roomSession.GameMode == GameMode.GangWars)
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.EnemyTeamPosition;

				gangsterGenerateInfo.GangsterPrefab = new List<GameObject>();
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.GreenFemaleGangsterPrefab);
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.GreenMaleGangsterPrefab);

				gangsterGenerateInfo.TeamPathIndex = 0;
				gangsterGenerateInfo.InitTileId = 37;
			}
			else if(_gangsterPositionIndex == 0)
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.YellowGangsterPosition;

				gangsterGenerateInfo.GangsterPrefab = new List<GameObject>();
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.YellowFemaleGangsterPrefab);
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.YellowMaleGangsterPrefab);
				gangsterGenerateInfo.InitTileId = 0;

				_gangsterPositionIndex++;
			}
			else if(_gangsterPositionIndex == 1)
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.GreenGangsterPosition;

				gangsterGenerateInfo.GangsterPrefab = new List<GameObject>();
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.GreenFemaleGangsterPrefab);
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.GreenMaleGangsterPrefab);
				gangsterGenerateInfo.InitTileId = 0;

				_gangsterPositionIndex++;
			}
			else if(_gangsterPositionIndex == 2)
			{
				gangsterGenerateInfo.GangsterPosition = ResourceLoader.Main.BlueGangsterPosition;

				gangsterGenerateInfo.GangsterPrefab = new List<GameObject>();
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.BlueFemaleGangsterPrefab);
				gangsterGenerateInfo.GangsterPrefab.Add(ResourceLoader.Main.BlueMaleGangsterPrefab);
				gangsterGenerateInfo.InitTileId = 0;

				_gangsterPositionIndex++;
			}
			// The enemy boss prefab is also random, but its gender is not recorded anywhere.
			gangsterGenerateInfo.BossPrefab = ResourceLoader.Main.BossPrefab[UnityEngine.Random.Range(0,2)];
			gangsterGenerateInfo.IsEnemyGangster = true;
		}
		// These counters are shared by all players of this team through ref: with two players of 3
		// gangsters each, the first uses spawn slots 0 to 2 and the second slots 3 to 5.
		int generation = 0;
		int tileIndex = 0;

		// isClan is only ever set to true here and is not reset, so it stays true for the life of
		// this component.
		if(roomSession.GameType == GameType.Clan_Tag)
		{
			isClan = true;
		}
		int posindex = 0;
		// Spawn slots follow the order of Teammates, since teamPlayers was filled in that order.
		foreach(var player in teamPlayers)
		{
			player.GenerateGangsters(teamID, player.initialGangsterNames, gangsterGenerateInfo, ref posindex, ref tileIndex, ref generation,isClan,IsLocalTeam);
		}
	}

	public IGangster GetBoss()
	{
		return _boss;
	}

	/// <summary>
	/// Destroying the player objects also runs each TeamPlayer's OnDestroy, which destroys its
	/// gangsters. Resetting the static counter lets the next match start again at yellow, but it
	/// happens when any Team is destroyed.
	/// </summary>
	void OnDestroy()
	{
		foreach(var playerGO in _teamplayersGO)
		{
			GameObject.Destroy(playerGO);
		}
		_teamplayersGO.Clear();
		if(teamPlayers != null)
		{
			teamPlayers = null;
		}

		_gangsterPositionIndex = 0;
	}
}
