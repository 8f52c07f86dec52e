/*
 * Callback that passes an EventSource and a received event Message.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
