/*
 * Serializable reply carrying one notification_id beyond its base fields.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class RoomInviteResponse:AbstractServerResponse {
		public int notification_id;
	}
}
