/*
 * Callback signature notified with the Connection that has closed.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
}
