using System;
using System.Linq;

using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// This interface represents a server side class, that you can call straight from the client.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// Reference to the Connection.
        /// </summary>
        Connection Connection { get; set; }

        /// <summary>
        /// The bool result reports whether the call was accepted.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Lets the connection check whether a message ID was sent by this hub.
        /// </summary>
        bool HasSentMessageId(UInt64 id);

        /// <summary>
        /// Called by the Connection instance, when this hub is un-registered.
        /// </summary>
        void Close();

        /// <summary>
        /// Called by the Connection instance, when a new message received from the server.
        /// </summary>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Handles methods the server invokes, separate from OnMessage.
        /// </summary>
        void OnMethod(MethodCallMessage msg);
    }
}
