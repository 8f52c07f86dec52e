/*
 * Serializable top clan reply; each ClanList entry adds total_treasure to id, title and
 * member_count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
	[Serializable]
	public class ClanList{
		public int clan_id;
		public string title;
		public int total_treasure;
		public int member_count;
	}

	[System.Serializable]
	public class ClanTopListResponse:AbstractServerResponse {
		public  List<ClanList> clan_list;		
	}
}
