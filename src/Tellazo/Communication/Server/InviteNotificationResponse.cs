/*
 * Serializable notification reply with last_notification_id, a type integer, and content entries.
 * Each entry has an id, a type, a sent_on string, a message and an InviteData. InviteData holds
 * integer room, clan, match and rank fields plus a string team_id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public sealed class InviteNotificationResponse:AbstractServerResponse {
		public int last_notification_id;
		public int inviteNotificationResponseType;
		public List<InviteContent> content;
    }

	[System.Serializable]
	public class InviteContent {
		public int notification_id;
		public int notification_type;
		public string sent_on;
		public string message;
		public InviteData data;
	}

	[Serializable]
	public class InviteData{
		public int user_id;
		public int room_id;
		public int room_type;
		public int game_type;
		public int diamond;
		public string team_id;
		public int clan_id;
		public int clan_match_type;
		public int friendly_battle_type;
		public int player_count;
		public int clan_room_id;
		public int rank;
	}
}
