/*
 * Empty base type for messages given to OnSessionMessageRecieve.
 */
namespace Tellazo.Session
{
    public abstract class SessionMessage
    {
    }
}
