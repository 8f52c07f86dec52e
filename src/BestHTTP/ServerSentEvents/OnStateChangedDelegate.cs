/*
 * Reports an EventSource state transition with its old and new States.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
