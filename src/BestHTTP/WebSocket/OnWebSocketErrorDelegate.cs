/*
 * Reports a WebSocket error as the Exception that was raised.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
}
