/*
 * Upload progress callback with the request and the uploaded and total lengths as longs.
 */
namespace BestHTTP
{
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
