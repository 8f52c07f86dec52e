/*
 * Socket.IO transport states in order: Connecting, Opening, Open, Closed and Paused.
 */
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
