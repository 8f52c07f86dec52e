/*
 * Spawns and owns one player's gangsters. GenerateGangsters instantiates a GameObject for each
 * controllable gangster name: the boss prefab for the names AK, BK, CK and DK, and one of two
 * alternating prefabs otherwise. It configures each GangsterBase, registers it in TeamSession's
 * lists, and for the local player only adds selection and highlight components. Selecting one of
 * those gangsters sends its id over the network session and stops the controllable-gangster
 * highlight. Spawn slot and generated count arrive by ref from Team, so they carry across a team's
 * players, and OnDestroy removes every object this player spawned.
 */
using UnityEngine;
using System.Collections.Generic;

using Tellazo.Session;
using System;


public class TeamPlayer : MonoBehaviour{
	
	#region Public Fields

	public delegate void GangsterSelected(Gangster gangster);
	public static GangsterSelected OnGangsterSelected;
	/// <summary>
	/// Team assigns a fresh copy of the teammate's list, so edits here do not touch the init data.
	/// </summary>
	public List<string> initialGangsterNames;
	/// <summary>
	/// Every gangster this player spawned, in spawn order.
	/// </summary>
	public List<IGangster>Gangsters = new List<IGangster>();
	public bool IsLocalPlayer = false;
	public string BOSSNAME=string.Empty;
	#endregion
	
	#region Private Fields
	private List<GameObject>gangsterGOList = new List<GameObject>();
	/// <summary>
	/// Most recently selected gangster, set in CurrentSelect_MoveSelectableObject.
	/// </summary>
	private IGangster gangster;
	#endregion
	#region Public Properties
	public string Name {get; set;}
	public string PlayerId{get; set;}
	#endregion

	#region Public Methods

	/// <summary>
	/// gangsterPosRef indexes GangsterPosition and chooses the prefab by parity; generatedGangsters
	/// counts spawns across the whole team; tileIDRef is not used in this method.
	/// </summary>
	public void GenerateGangsters(string pTeamId, List<string> pControllebleGangsters, GangsterGenerateInfo pGenerateInfo, ref int gangsterPosRef,  ref int tileIDRef,  ref int generatedGangsters,bool isClan,bool isLocalTeam)
	{
		TeamSession teamSession = (TeamSession)SessionsManager.Main.GetSessionType<TeamSession>();
		RoomSession roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
		
		// In clan games only the local player spawns the local team's gangsters; other local-team
		// members return before spawning, so the shared counters do not move for them.
		if(isClan && isLocalTeam)
		{
			if(PlayerId != roomSession.LocalPlayerId)
			{
				return;
			}
		}

		List<IGangster> gangsterList = new List<IGangster>();

		// The cap is checked once, before the loop, not per gangster: after a first player spawns
		// 4, a second player with 4 names still passes (4 < 5) and spawns all 4, giving 8; a third
		// player then sees 8 and spawns none.
		if(generatedGangsters < 5)
		{
			for(int i = 0;i < pControllebleGangsters.Count ; i++)
			{
				if(pControllebleGangsters[i] == "AK" || pControllebleGangsters[i] == "BK" || pControllebleGangsters[i] == "CK" || pControllebleGangsters[i] =="DK")
				{
					// GangsterPosition needs at least as many transforms as the team spawns, or
					// indexing by gangsterPosRef throws.
					GameObject boss = UnityEngine.Object.Instantiate(
						pGenerateInfo.BossPrefab,
						pGenerateInfo.GangsterPosition[gangsterPosRef].position,
						Quaternion.identity
						);

					boss.name = "Ganster" + pControllebleGangsters[i];
					gangsterGOList.Add(boss);
					// The boss prefab must have a SpriteRenderer on its third child (index 2) for
					// the star.
					SpriteRenderer starSpriteRenderer = boss.transform.GetChild(2).GetComponent<SpriteRenderer>();
					GangsterBase boss_script = boss.GetComponent<GangsterBase>();



					boss_script.GangsterID = pControllebleGangsters[i];
					boss_script.InitialTileID = pGenerateInfo.InitTileId;
					boss_script.CurrentTileID = pGenerateInfo.InitTileId;

					// PositionIndex is 0 for the local team, the room's per-player value in
					// Battle4Way (the dictionary must contain this PlayerId), and 1 otherwise.
					if(isLocalTeam)
					{
						boss_script.PositionIndex = 0;
					}
					else
					{
						if(roomSession.GameMode == GameMode.Battle4Way)
						{
							
							boss_script.PositionIndex = roomSession.BattleWayTeamPositionIndex[PlayerId];
						}
						else
						{
							boss_script.PositionIndex = 1;
						}
					}

					// In GangWars the star colour follows the team; in other modes the star is
					// picked by PositionIndex, so BossStars needs an entry for each index in use.
					if(roomSession.GameMode == GameMode.GangWars)
					{
						if(isLocalTeam)
						{
							starSpriteRenderer.sprite = ResourceLoader.Main.RedStar;
						}
						else
						{
							starSpriteRenderer.sprite = ResourceLoader.Main.GreenStar;
						}
					}
					else
					{
						starSpriteRenderer.sprite = ResourceLoader.Main.BossStars[boss_script.PositionIndex];
					}
					boss_script.IsBoss = true;
					// Numbers are one-based by spawn slot: slot 0 shows number 1.
					boss_script.SetGangsterNumber(gangsterPosRef+1);
					// In clan games both owner id and owner name are the literal "All" rather than
					// the player's.
					if(isClan)
					{
						boss_script.OwnerID = "All";
						boss_script.OwnerName = "All";
					}
					else
					{
						boss_script.OwnerID = PlayerId;
						boss_script.OwnerName = Name;
					}
					boss_script.IsEnenmy=pGenerateInfo.IsEnemyGangster;
					boss_script.InitialPosition = pGenerateInfo.GangsterPosition[gangsterPosRef].position;

					teamSession.allGangsters.Add(boss_script);
					Gangsters.Add(boss_script);

					// .. listen to on boss_script click.

					if(IsLocalPlayer)
					{
						// This test is per player, not per team, so a teammate of the local player
						// gets no selection components and its gangsters go into
						// opponentTeamGangster.
						boss.AddComponent<SelectableObject>();
						boss.AddComponent<GangsterHighlight>();

						SelectableObject selectable = boss.GetComponent<SelectableObject>();
						selectable.MoveSelectableObject += CurrentSelect_MoveSelectableObject;
						teamSession.controllableGangsters.Add(boss_script);
						teamSession.controllableGangsterIds.Add(boss_script.GangsterID);
						teamSession.myTeamGangster.Add(boss_script);
					}
					else
					{
						teamSession.opponentTeamGangster.Add(boss_script);
					}
					gangsterList.Add(boss_script);
					// Both counters advance so the next gangster, even one spawned by the next
					// player, takes the following slot.
					gangsterPosRef++;
					generatedGangsters++;
				}
				else
				{
					// The prefab alternates by slot parity: slot 0 takes GangsterPrefab[0], slot 1
					// takes [1], slot 2 [0] again. A boss also uses up a slot, which shifts the
					// alternation for the gangsters after it.
					GameObject gangster = UnityEngine.Object.Instantiate(
						pGenerateInfo.GangsterPrefab[gangsterPosRef % 2],
						pGenerateInfo.GangsterPosition[gangsterPosRef].position,
						Quaternion.identity
					);
					gangster.name = "Ganster" + pControllebleGangsters[i];
					gangsterGOList.Add(gangster);
					GangsterBase gangster_script = gangster.GetComponent<GangsterBase>();

					gangster_script.GangsterID = pControllebleGangsters[i];
					gangster_script.InitialTileID = pGenerateInfo.InitTileId;
					gangster_script.CurrentTileID = pGenerateInfo.InitTileId;
					gangster_script.PositionIndex = pGenerateInfo.TeamPathIndex;



					gangster_script.IsBoss = false;
					gangster_script.SetGangsterNumber(gangsterPosRef+1);
					if(isClan)
					{
						gangster_script.OwnerID = "All";
						gangster_script.OwnerName = "All";
					}
					else
					{
						gangster_script.OwnerID = PlayerId;
						gangster_script.OwnerName = Name;
					}

					// Same rule as for the boss, and it replaces the TeamPathIndex assigned above.
					if(isLocalTeam)
					{
						gangster_script.PositionIndex = 0;
					}
					else
					{
						if(roomSession.GameMode == GameMode.Battle4Way)
						{
							gangster_script.PositionIndex = roomSession.BattleWayTeamPositionIndex[PlayerId];
						}
						else
						{
							gangster_script.PositionIndex = 1;
						}
					}

					gangster_script.IsEnenmy=pGenerateInfo.IsEnemyGangster;
					gangster_script.InitialPosition = pGenerateInfo.GangsterPosition[gangsterPosRef].position;
					teamSession.allGangsters.Add(gangster_script);
					Gangsters.Add(gangster_script);

					// .. listen to on gangster_script click.

					if(IsLocalPlayer)
					{
						gangster.AddComponent<SelectableObject>();
						gangster.AddComponent<GangsterHighlight>();
						// In GangWars player-versus-player games the local player's gangsters are
						// highlighted as soon as they spawn.
						if(roomSession.GameMode == GameMode.GangWars && roomSession.GameType == GameType.PlayerVsPlayer)
						{
							gangster_script.HighlightGangster();
						}

						SelectableObject selectable = gangster.GetComponent<SelectableObject>();
						selectable.MoveSelectableObject += CurrentSelect_MoveSelectableObject;
						teamSession.controllableGangsters.Add(gangster_script);
						teamSession.controllableGangsterIds.Add(gangster_script.GangsterID);
						teamSession.myTeamGangster.Add(gangster_script);
					}
					else
					{
						teamSession.opponentTeamGangster.Add(gangster_script);
					}
					gangsterList.Add(gangster_script);
					gangsterPosRef++;
					generatedGangsters++;
				}

			}



			// A second player of the same team appends to the existing entry; calling Add again
			// with the same key would throw.
			if (teamSession.AllTeamsGangster.ContainsKey (pTeamId)) 
			{
				teamSession.AllTeamsGangster [pTeamId].AddRange (gangsterList);

			} 
			else 
			{
				teamSession.AllTeamsGangster.Add (pTeamId, gangsterList);
			}
		}
	}


	#endregion


	/// <summary>
	/// Runs when a local gangster's SelectableObject raises MoveSelectableObject: it remembers the
	/// gangster, sends its id through NetworkSession, then stops the highlight.
	/// </summary>
	void CurrentSelect_MoveSelectableObject (SelectableObject selectable)
	{
		gangster=selectable.GetComponent<IGangster>();
		NetworkSession networkSession = (NetworkSession)SessionsManager.Main.GetSessionType<NetworkSession>();

		networkSession.Network_UpdateShellResult (gangster.GangsterID);

		GameplaySession gamePlaySession = (GameplaySession)SessionsManager.Main.GetSessionType<GameplaySession>();
		gamePlaySession.StopHightlightControllableGangsters();
	}

	/// <summary>
	/// Removes the objects this player instantiated; Team's OnDestroy triggers this by destroying
	/// the player's GameObject.
	/// </summary>
	void OnDestroy()
	{
		foreach(var gangsterGO in gangsterGOList)
		{
			GameObject.Destroy(gangsterGO);
		}
	}


}
