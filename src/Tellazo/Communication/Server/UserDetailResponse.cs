/*
 * Serializable profile reply with id, name, level, diamond, xp, sfx and music values, share_link,
 * tutorial_played and clan_id.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class UserDetailResponse:AbstractServerResponse {
		public int user_id;
		public string user_name;
		public int level;
		public int diamond;
		public int xp;
		public int sfx;
		public int music;
		public string share_link;
		public int tutorial_played;
		public int clan_id;
	}
}
