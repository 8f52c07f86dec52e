/*
 * Reports a closed WebSocket with its 16-bit close code and message.
 */
using System;

namespace BestHTTP.WebSocket
{
	public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}
