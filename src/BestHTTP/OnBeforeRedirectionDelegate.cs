/*
 * Callback given the request, the response and the redirect Uri, which returns a bool decision.
 */
namespace BestHTTP
{

    using System;

    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
