/*
 * Progress callback with the request and int downloaded and total lengths.
 */
namespace BestHTTP
{
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
}
