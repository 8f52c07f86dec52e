/*
 * Serializable reply carrying the new clan_id and clan_user_id.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class ClanCreateResponse:AbstractServerResponse {
		public int clan_id;
		public int clan_user_id;
	}
}
