/*
 * Reports a failed authentication with its provider and a reason string.
 */
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
