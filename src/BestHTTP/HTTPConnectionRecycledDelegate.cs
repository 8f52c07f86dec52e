/*
 * Internal callback signature that takes the ConnectionBase being reported as recycled.
 */
namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
