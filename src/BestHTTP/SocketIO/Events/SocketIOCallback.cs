/*
 * Event callback with the Socket, the received Packet and variable arguments.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
