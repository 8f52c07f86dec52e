/*
 * Callback signature that carries only the EventSource, with no payload.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
}
