namespace BestHTTP
{

    /// <summary>
    /// All three kinds start as an HTTP request and differ only in headers. Unknown is the zero
    /// value.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown,

        /// <summary>
        /// It will indicate a simple HTTP or HTTPS request.
        /// </summary>
        HTTP,

        /// <summary>
        /// It will indicate a simple HTTP request but with changed request headers for WebSocket upgrade.
        /// </summary>
        WebSocket,

        /// <summary>
        /// It will indicate a simple HTTP request but with changed request header for SSE connection.
        /// </summary>
        ServerSentEvents
    }
}
