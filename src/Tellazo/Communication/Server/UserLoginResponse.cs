/*
 * Serializable login reply carrying user_id and access_token.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class UserLoginResponse:AbstractServerResponse {
		public int user_id;
		public string access_token;
	}
}
