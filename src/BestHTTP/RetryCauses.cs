namespace BestHTTP
{

    /// <summary>
    /// Why a failed request may be sent again. None means there is no retry cause.
    /// </summary>
    enum RetryCauses
    {
        None,

        /// <summary>
        /// The failure was caused by a resuable connection that reaches it's Keep-Alive time and the server closed it.
        /// </summary>
        Reconnect,

        /// <summary>
        /// The failure was caused by a missing or invalid authentication.
        /// </summary>
        Authenticate,

        /// <summary>
        /// The failure was caused by a missing or invalid proxy authentication.
        /// </summary>
        ProxyAuthenticate
    }
}
