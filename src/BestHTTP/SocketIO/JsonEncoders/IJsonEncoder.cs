using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    /// <summary>
    /// Interface for any class that want to participate on Json Encoding/Decoding.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Called by the plugin to convert an object to json string. For event argument encoding.
        /// </summary>
        string Encode(List<object> obj);

        /// <summary>
        /// This is called to decode a json encoded string to an List{object} object. For event argument decoding.
        /// </summary>
        List<object> Decode(string json);
    }
}
