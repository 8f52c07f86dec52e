namespace BestHTTP
{
    using BestHTTP.Extensions;
    using BestHTTP.Timings;

    /// <summary>
    /// A protocol layered on a connection. HandleEvents processes data that has already been read,
    /// on the plugin's schedule.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Called by the plugin to let the protocol begin process data that has been possibly read.
        /// </summary>
        void HandleEvents();

        /// <summary>
        /// If the protocol closed the connection then it should return true.
        /// </summary>
        bool IsClosed { get; }
    }
}
