/*
 * Delivers a Connection and a data object for messages not addressed to a hub.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
