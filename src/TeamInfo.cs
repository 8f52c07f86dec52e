/*
 * Plain data: team id, member names, enemy flag and member count.
 */
using UnityEngine;
using System.Collections.Generic;


public class TeamInfo  
{
	public string teamId;
	public List<string> membernames;
	public bool isEnemyTeam;
	public int totalTeamMembers;
}
