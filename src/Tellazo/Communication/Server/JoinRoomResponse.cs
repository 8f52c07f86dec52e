/*
 * Serializable join reply with room ids, xp_reward, team ids and the coin_control string list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server{
	[System.Serializable]
	public class JoinRoomResponse:AbstractServerResponse{
		public int room_id;
		public int xp_reward;
		public List<string> coin_control;
		public string  team_id;
		public int room_player_id;
		public string room_team_player_id;
	}
}
