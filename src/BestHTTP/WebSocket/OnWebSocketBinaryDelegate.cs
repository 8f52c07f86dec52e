/*
 * Delivers a binary message from a WebSocket as a byte array.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
}
