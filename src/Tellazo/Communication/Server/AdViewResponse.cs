/*
 * Serializable reply type that adds no fields to its AbstractServerResponse base.
 */
using UnityEngine;
using System;

namespace Tellazo.Communication.Server {
	[System.Serializable]
	public class AdViewResponse:AbstractServerResponse {
	}
}
