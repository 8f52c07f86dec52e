/*
 * Reports a WebSocket error as a readable reason string.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
}
