/*
 * Acknowledgement callback with the Socket, the Packet and variable arguments.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
