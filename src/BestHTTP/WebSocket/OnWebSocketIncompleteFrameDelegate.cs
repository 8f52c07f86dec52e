/*
 * Callback that passes a WebSocket and a WebSocketFrameReader for a partial frame.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, Frames.WebSocketFrameReader frame);
}
