/*
 * Callback with a Hub, a method name string and a variable argument list.
 */
namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
