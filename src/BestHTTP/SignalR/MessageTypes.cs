/*
 * SignalR message kinds, numbered from KeepAlive at zero to Progress at six.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive = 0,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }
}
