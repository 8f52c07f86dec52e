/*
 * Reports a Connection moving from one ConnectionStates value to another.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
