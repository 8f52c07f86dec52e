/*
 * Callback that passes an EventSource together with a received Message.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
}
