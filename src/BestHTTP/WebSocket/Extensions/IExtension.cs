using System.Linq;

using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    /// <summary>
    /// Interface for websocket protocol extensions (https://tools.ietf.org/html/rfc6455#section-9.1).
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// WebSocket client should send negotiation headers to let the server know about the extensions they support.
        /// </summary>
        /// <param name="request">New negotiation header should be added to this request.</param>
        void AddNegotiation(HTTPRequest request);

        /// <summary>
        /// WebSocket client will deliver the server's response, extensions can parse the results here.
        /// </summary>
        /// <param name="resp">This response object holds the current Server's response. Websocket plugin will parse the main websocket upgrade headers, extensions should parse and evaluate their negotiation results from this response.</param>
        /// <returns>Return false if the result means that the extension have to be aborted.</returns>
        bool ParseNegotiation(WebSocketResponse resp);

        /// <summary>
        /// Extensions should return with encoded frame headers.
        /// </summary>
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        /// <summary>
        /// Extensions can encode the sent data inside this function.
        /// </summary>
        byte[] Encode(WebSocketFrame writer);

        /// <summary>
        /// Extensions can decode the received data inside this function.
        /// </summary>
        byte[] Decode(byte header, byte[] data);
    }
}
