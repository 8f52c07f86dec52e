/*
 * Callback given the EventSource, which returns a bool deciding whether to retry.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
