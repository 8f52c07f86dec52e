namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Helper utility for data types present throughout this wrapper.
    /// </summary>
    public class CommonTypesUtil
    {
        /// <summary>
        /// Determines whether the status indicates success.
        /// </summary>
        /// <returns><c>true</c> if this instance is success the specified status; otherwise, <c>false</c>.</returns>
        /// <param name="status">Response status.</param>
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            // Only positive codes mean success; zero and every negative status count as failure.
            return (int)status > 0;
        }
    }
}
