/*
 * Error callback for an EventSource, carrying the error as a string.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
}
