/*
 * Serializable chat message records. Each ChatMessages entry may nest a ClanMatchData, whose
 * values, ids and counts included, are all kept as strings.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[Serializable]
	public class ChatMessages{
		public string chat_id;
		public int type;
		public int clan_id;
		public int user_id;
		public string user_name;
		public string message;
		public int message_id;
		public ClanMatchData data;
		public string sent_on;
	}

	[Serializable]
	public class ClanMatchData{
		public string player_count;
		public string friendly_battle_type;
		public string clan_match_type;
		public string diamond;
		public string clan_room_id;
		public string room_type;
		public string user_id;
	}
}
