/*
 * Callback notified with the WebSocket once its connection opens.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
