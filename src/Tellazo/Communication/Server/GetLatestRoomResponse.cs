/*
 * Serializable reply carrying one room_id beyond its base fields.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class GetLatestRoomResponse:AbstractServerResponse {
		public int room_id;
	}
}
