/*
 * Serializable room status reply with status code and comment, room ids, treasure and xp reward.
 * It also holds one RoomPlayerList per room player, with team and coin_control strings, and a list
 * of ClanRoomPlayer user ids. RoomPlayerList derives from the empty RoomPlayerResponse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
	public class RoomPlayerResponse{	
	}

	[Serializable]
	public class RoomPlayerList:RoomPlayerResponse {
		public int user_id;
		public string user_name;
		public int status;
		public string player_id;
		public string team_id;
		public List<string> coin_control;
	}

	[Serializable]
	public class ClanRoomPlayer{
		public int user_id;
	}

	[Serializable]
	public class ClanRequestDetailResponse:AbstractServerResponse {
		public int status;
		public string status_comment;
		public int room_id;
		public int treasure;
		public int xp_reward;
		public List<RoomPlayerList> room_player_list;
		public int clan_room_id;
		public List<ClanRoomPlayer> clan_room_player;
	}
}
