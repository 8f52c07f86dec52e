/*
 * Callback signature notified with the Connection once it is connected.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);
}
