/*
 * Serializable clan search reply listing each found clan's id, title and member_count.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
	[Serializable]
	public class ClanSearchList{
		public int clan_id;
		public string title;
		public int member_count;
	}

	[System.Serializable]
	public class ClanSearchListSearchResponse:AbstractServerResponse {
		public  List<ClanSearchList> clan_list;
	}
}
