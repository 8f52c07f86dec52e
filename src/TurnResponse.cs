/*
 * Turns one socket server turn message, given as a string-keyed dictionary, into typed fields:
 * room, whose turn it is, dice value, per-gangster positions, player types, killed gangsters,
 * occupied safe zones and total points. Each private helper walks a list whose elements must be
 * dictionaries or plain values, reads keys named by SocketServerConstants through
 * TellazoUtility.DoesExist, and builds a dictionary keyed by player or gangster id. Reward, rank,
 * home-point and kill-point data are parsed only when the message names winners, so on other turns
 * those fields are left null. m_OutputDebug logs what Parse filled in and must run after it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class TurnResponse : AbstractSocketResponse
{
	/// <summary>
	/// Room id and dice value are read as double, not int.
	/// </summary>
	public double roomId;
	public string playerTurn;
	public string lastPlayerTurn;
	public string lastMovedGangsterId;
	public double diceValue;
	/// <summary>
	/// Gangster id mapped to its board position value.
	/// </summary>
	public Dictionary<string, double> gangstersPositions;
	/// <summary>
	/// Player id mapped to its type, converted from double to int.
	/// </summary>
	public Dictionary<string, int> playerTypes;
	/// <summary>
	/// Filled from the rank list, which also feeds rank, home points and kill points.
	/// </summary>
	public Dictionary<string, double> playerTotalPoint;
	/// <summary>
	/// The next five dictionaries are filled only when winners is non-empty; otherwise they stay
	/// null.
	/// </summary>
	public Dictionary<string, double> playerUpdatedXp;
	public Dictionary<string, double> playerUpdatedDiamonds;

	public Dictionary<string, double> playerHomePoints;
	public Dictionary<string, double> playerKillPoints;
	public Dictionary<string, double> playerRank;

	public List<string> killedGangstersIds;
	public List<int> occupiedSafeZoneList;
	public List<string> winners;

	public TurnResponse ()
	{

	}

	/// <summary>
	/// Winners must be parsed before the reward fields, because their presence decides whether
	/// rewards and rank data are read. The rank list is read once and reused by four helpers.
	/// </summary>
	public override void Parse (Dictionary<string, object> pResponseData)
	{
		roomId = TellazoUtility.GetInstance.DoesExist<double> (pResponseData, SocketServerConstants.ROOM_ID);
		playerTurn = TellazoUtility.GetInstance.DoesExist<string> (pResponseData, SocketServerConstants.TURN);
		lastPlayerTurn = TellazoUtility.GetInstance.DoesExist<string> (pResponseData, SocketServerConstants.LAST_PLAYER_TURN);
		diceValue = TellazoUtility.GetInstance.DoesExist<double> (pResponseData, SocketServerConstants.DICE_VALUE);

		lastMovedGangsterId = TellazoUtility.GetInstance.DoesExist<string> (pResponseData, SocketServerConstants.LAST_MOVED_GANGSTER_ID);

		// Every helper enumerates its list directly, so each of these keys must yield a list; a
		// null would throw in the helper's foreach.
		List<System.Object> parsedPosition = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.POSITION);
		gangstersPositions = m_ParseEachGangsterPosition (parsedPosition);

		List<System.Object> parsedPlayerTypes = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.PLAYER_LIST);
		playerTypes = m_ParsePlayerTypes (parsedPlayerTypes);

		List<System.Object> parsedKilledGangsterIds = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.GANGSTER_KILLED);
		killedGangstersIds = m_ParseKilledGangsterIds (parsedKilledGangsterIds);

		List<System.Object> parsedPlayerRankList = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.RANK_LIST);
		playerTotalPoint = m_ParsePlayerPoints (parsedPlayerRankList);

		List<System.Object> parsedOccupiedSafeZoneList = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.SAFEZONE_OCCUPIED_LIST);
		occupiedSafeZoneList = m_ParseOccupiedSafeZoneList (parsedOccupiedSafeZoneList);

		List<System.Object> parseWinnerIdList = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.WINNER);
		winners = m_ParseWinnerList (parseWinnerIdList);
		// m_ParseWinnerList always returns a new list, so the Count test is what decides here.
		if(winners.Count != 0 && winners != null)
		{
			// One reward list feeds both the XP and the diamond dictionaries.
			List<System.Object> parsePlayerRewardList = TellazoUtility.GetInstance.DoesExist<List<System.Object>> (pResponseData, SocketServerConstants.REWARDLIST);
			playerUpdatedXp = m_ParsePlayerXPValue (parsePlayerRewardList);
			playerUpdatedDiamonds = m_ParsePlayerDiamondValue (parsePlayerRewardList);

			playerRank = m_ParsePlayerRank (parsedPlayerRankList);
			playerHomePoints = m_ParsePlayerHomePoints (parsedPlayerRankList);
			playerKillPoints = m_ParsePlayerKillPoints (parsedPlayerRankList);
		}
	}

	/// <summary>
	/// Each element is cast to Dictionary&lt;string, object&gt; by the foreach, so any other
	/// element type throws InvalidCastException; a repeated gangster id makes Add throw. An element
	/// holding id "g1" and position 12 yields the entry "g1" to 12.
	/// </summary>
	private Dictionary<string,double> m_ParseEachGangsterPosition(List<System.Object> pPositionList)
	{
		Dictionary<string,double> allPositions = new Dictionary<string, double> ();

		foreach(Dictionary<string,System.Object> position in pPositionList)
		{
			String gangsterId = TellazoUtility.GetInstance.DoesExist<String>(position, SocketServerConstants.GANGSTER_ID);
			double gangsterPosition = TellazoUtility.GetInstance.DoesExist<System.Double>(position,SocketServerConstants.GANGSTER_POSITION);
			allPositions.Add (gangsterId, gangsterPosition);
		}

		return allPositions;
	}

	/// <summary>
	/// Same pattern as the position helper, reading each player's POINT value; a repeated player id
	/// throws.
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerPoints(List<System.Object> pPlayerPoints)
	{
		Dictionary<string,double> allPlayerPoints = new Dictionary<string, double> ();
		foreach(Dictionary<string,System.Object> playerPoint in pPlayerPoints)
		{
			String player = TellazoUtility.GetInstance.DoesExist<String>(playerPoint, SocketServerConstants.PLAYER_ID);
			double point = TellazoUtility.GetInstance.DoesExist<System.Double>(playerPoint,SocketServerConstants.POINT);
			allPlayerPoints.Add (player, point);
		}

		return allPlayerPoints;
	}

	/// <summary>
	/// Convert.ToInt32 on a double rounds half to even, so a type of 2.5 becomes 2 and 3.5 becomes
	/// 4.
	/// </summary>
	private Dictionary<string,int> m_ParsePlayerTypes(List<System.Object> pPlayerList)
	{
		Dictionary<string,int> allPlayerTypes = new Dictionary<string, int> ();
		foreach(Dictionary<string,System.Object> player in pPlayerList)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double playerType = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.PLAYER_TYPE);
			allPlayerTypes.Add (playerId, Convert.ToInt32(playerType));
		}

		return allPlayerTypes;
	}

	/// <summary>
	/// Reads XP from the reward list; Parse passes the same list to the diamond helper.
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerXPValue(List<System.Object> pPlayerRewards)
	{
		Dictionary<string,double> allPlayerXP = new Dictionary<string, double> ();
		foreach(Dictionary<string,System.Object> player in pPlayerRewards)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double xp = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.XP);
			allPlayerXP.Add (playerId, xp);
		}

		return allPlayerXP;
	}

	/// <summary>
	/// Reads DIAMOND from the same reward list the XP helper used.
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerDiamondValue(List<System.Object> pPlayerRewards)
	{
		Dictionary<string,double> allPlayerDiamonds = new Dictionary<string, double> ();
		foreach(Dictionary<string,System.Object> player in pPlayerRewards)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double diamond = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.DIAMOND);
			allPlayerDiamonds.Add (playerId, diamond);
		}

		return allPlayerDiamonds;
	}

	/// <summary>
	/// Reads HOME_POINTS from the rank list.
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerHomePoints(List<System.Object> pPlayerPoints)
	{
		Dictionary<string,double> allPlayerHomePoints = new Dictionary<string,double> ();
		foreach(Dictionary<string,System.Object> player in pPlayerPoints)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double homePoints = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.HOME_POINTS);
			allPlayerHomePoints.Add (playerId, homePoints);
		}

		return allPlayerHomePoints;
	}

	/// <summary>
	/// Reads "killingPoint".
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerKillPoints(List<System.Object> pPlayerPoints)
	{
		// Same rank list as home points and rank; a repeated player id throws.
		Dictionary<string,double> allPlayerKillPoints = new Dictionary<string,double> ();
		foreach(Dictionary<string,System.Object> player in pPlayerPoints)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double killPoints = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.KIll_POINTS);
			allPlayerKillPoints.Add (playerId, killPoints);
		}

		return allPlayerKillPoints;
	}


	/// <summary>
	/// Rank is kept as a double, as the server value is read.
	/// </summary>
	private Dictionary<string,double> m_ParsePlayerRank(List<System.Object> pPlayerPoints)
	{
		Dictionary<string,double> allPlayerRank = new Dictionary<string,double> ();
		foreach(Dictionary<string,System.Object> player in pPlayerPoints)
		{
			String playerId = TellazoUtility.GetInstance.DoesExist<String>(player, SocketServerConstants.PLAYER_ID);
			double rank = TellazoUtility.GetInstance.DoesExist<System.Double>(player,SocketServerConstants.RANK);
			allPlayerRank.Add (playerId, rank);
		}

		return allPlayerRank;
	}

	/// <summary>
	/// Each safe-zone value is converted with Convert.ToInt32, so 4.0 becomes 4.
	/// </summary>
	private List<int> m_ParseOccupiedSafeZoneList(List<System.Object> pOccupiedSafeZoneList)
	{
		List<int> occupiedSafeZoneList = new List<int> ();
		foreach (System.Object occupiedSafeZone in pOccupiedSafeZoneList) {
			occupiedSafeZoneList.Add(Convert.ToInt32(occupiedSafeZone));
		}

		return occupiedSafeZoneList;
	}

	/// <summary>
	/// Convert.ToString turns a numeric id 17.0 into "17" and a null element into an empty string.
	/// </summary>
	private List<string> m_ParseKilledGangsterIds(List<System.Object> pKilledGangsterList)
	{
		List<string> goneGangsters = new List<string> ();
		foreach (System.Object gangsterId in pKilledGangsterList) {
			goneGangsters.Add(Convert.ToString(gangsterId));
		}

		return goneGangsters;
	}

	/// <summary>
	/// Same conversion as the killed-id helper; an empty incoming list gives an empty list, which
	/// skips reward parsing.
	/// </summary>
	private List<string> m_ParseWinnerList(List<System.Object> pWinnerList)
	{
		List<string> winnerList = new List<string> ();
		foreach (System.Object winnerId in pWinnerList) {
			winnerList.Add(Convert.ToString(winnerId));
		}

		return winnerList;
	}

	/// <summary>
	/// Logs every parsed field; it reads the reward dictionaries only under the same winners test
	/// Parse used, so it never touches them while they are null.
	/// </summary>
	private void m_OutputDebug()
	{
		// The loop leaves a trailing separator: ids a and b print as "[a, b, ]".
		string killed = "[";
		foreach(string id in killedGangstersIds)
		{
			killed += id + ", ";
		}
		killed += "]";
		string winner = "[";
		foreach(string id in winners)
		{
			winner += id + ", ";
		}
		winner += "]";

		Debug.Log("Roomid : "+roomId+" PlayerTurn : "+playerTurn+" LastPlayerTurn : "+lastPlayerTurn+
			" DiceValue : "+diceValue+"Last MovedGangsterId : "+lastMovedGangsterId+" winners : "+winner+"GangsterKilled : "+killed);

		string position = string.Empty;
		foreach(string gangsterId in gangstersPositions.Keys)
		{
			position = position + "[ " + gangsterId + " = " + gangstersPositions [gangsterId] + " ]";
		}
		Debug.Log("Position : "+position);

		string playerType = string.Empty;
		foreach(string playerId in playerTypes.Keys)
		{
			playerType = playerType + "[ " + playerId + " = " + playerTypes [playerId] + " ]";
		}
		Debug.Log("PlayerTypes : "+playerType);

		string occupiedSafeZoneListstr = string.Empty;
		foreach(int occupiedSafeZone in occupiedSafeZoneList)
		{
			occupiedSafeZoneListstr = occupiedSafeZoneListstr + "[ " + occupiedSafeZone + " ]";
		}
		Debug.Log("OccupiedSafeZoneList : "+occupiedSafeZoneListstr);

		string playerRankStr = string.Empty;
		foreach(KeyValuePair<string,double> playerPoint in playerTotalPoint)
		{
			// KeyValuePair prints as "[key, value]", so an entry p1 with 40 appears as "[ [p1, 40]
			// ]".
			playerRankStr = playerRankStr + "[ " + playerPoint + " ]";
		}
		Debug.Log("PlayerRank : "+playerRankStr);

		if(winners.Count != 0)
		{
			string playerXPstr = string.Empty;
			foreach(string playerId in playerUpdatedXp.Keys)
			{
				playerXPstr = playerXPstr + "[ " + playerId + " = " + playerUpdatedXp [playerId] + " ]";
			}
			Debug.Log("PlayerXP: "+playerXPstr);

			string playerdiamondStr = string.Empty;
			foreach(string playerId in playerUpdatedDiamonds.Keys)
			{
				playerdiamondStr = playerdiamondStr + "[ " + playerId + " = " + playerUpdatedDiamonds [playerId] + " ]";
			}
			Debug.Log("PlayerDiamond : "+playerdiamondStr);
		}
	}
}
