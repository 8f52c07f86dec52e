/*
 * Form encoding choice: Automatic as the zero default, url-encoded, multipart or Unity.
 */
namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
        Unity
    }
}
