/*
 * Kinds of SignalR HTTP requests, from Negotiate at zero to Ping at seven.
 */
namespace BestHTTP.SignalR
{
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }
}
