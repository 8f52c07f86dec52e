/*
 * SignalR transports: WebSocket at zero, Server-Sent Events, or long polling.
 */
namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}
