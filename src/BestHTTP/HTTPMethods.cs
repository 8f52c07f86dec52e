namespace BestHTTP
{
    /// <summary>
    /// HTTP request verbs stored as bytes, from Get at zero to Merge at six.
    /// </summary>
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge
    }
}
