/*
 * EventSource lifecycle, from Initial through Connecting, Open, Retrying and Closing to Closed.
 */
namespace BestHTTP.ServerSentEvents
{
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
