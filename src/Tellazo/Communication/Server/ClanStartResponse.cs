/*
 * Serializable reply carrying clan_room_id and notification_id integers.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class ClanStartResponse:AbstractServerResponse {
		public int clan_room_id;
		public int notification_id;
	}
}
