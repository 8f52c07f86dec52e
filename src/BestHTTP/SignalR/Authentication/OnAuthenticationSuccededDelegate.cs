/*
 * Reports that an authentication provider finished authenticating successfully.
 */
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
