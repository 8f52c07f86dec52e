/*
 * Serializable reply carrying one clan_user_id beyond its base fields.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class ClanJoinResponse:AbstractServerResponse {
		public int clan_user_id;
	}
}
