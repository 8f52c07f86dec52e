/*
 * SignalR connection lifecycle, from Initial through authenticating and negotiating to Closed.
 */
namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
}
