/*
 * Callback that receives the Connection, an HTTPRequest and the request's RequestTypes kind.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnPrepareRequestDelegate(Connection connection, BestHTTP.HTTPRequest req, RequestTypes type);
}
