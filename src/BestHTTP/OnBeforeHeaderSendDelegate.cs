/*
 * Callback that receives the HTTPRequest whose headers are about to be sent.
 */
namespace BestHTTP
{
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
