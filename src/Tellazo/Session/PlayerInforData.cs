/*
 * An InitModelBase subtype that adds no members of its own.
 */
namespace Tellazo.Session
{
    public class PlayerInforData : InitModelBase
    {
        
    }
}
