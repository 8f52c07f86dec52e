/*
 * Kinds of HTTP authentication, Basic or Digest, with Unknown as the zero default.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
