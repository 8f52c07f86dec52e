/*
 * Serializable clan detail reply. ClanDetail holds the title, owner and member total, and
 * member_list gives one MemberList entry per listed member with id, name and level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
	[Serializable]
	public class ClanDetail{
		public string title;
		public int clan_id;
		public string description;
		public int owner_user_id;
		public int total_member;
	}

	[Serializable]
	public class MemberList{		
		public int clan_user_id;
		public int user_id;
		public string user_name;
		public int level;
	}

	[System.Serializable]
	public class ClanGetDetailResponse:AbstractServerResponse {
		public int clan_room_id;
		public ClanDetail clan_detail;
		public List<MemberList> member_list;
	}
}
