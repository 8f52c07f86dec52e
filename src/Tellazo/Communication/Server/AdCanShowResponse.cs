/*
 * Serializable reply with a can_view flag and a time_remaining count.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class AdCanShowResponse:AbstractServerResponse {
		public bool can_view;
		public int time_remaining;
	}
}
