/*
 * Socket.IO transports: Polling as the zero default, or WebSocket.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
