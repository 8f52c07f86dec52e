/*
 * Delivers a text message received on a WebSocket as a string.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
}
