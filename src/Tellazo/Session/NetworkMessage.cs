/*
 * Empty base type for messages given to sessions' OnNetworkMessageRecieve.
 */
namespace Tellazo.Session
{
    public abstract class NetworkMessage
    {
    }
}
