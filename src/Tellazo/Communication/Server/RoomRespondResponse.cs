/*
 * Serializable reply with status, roomId and roomPlayerId integers plus string team ids.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class RoomRespondResponse:AbstractServerResponse {
		public int status;
		public int roomId;
		public int roomPlayerId;
		public string team_id;
		public string  roomTeamPlayerId;
	}
}
