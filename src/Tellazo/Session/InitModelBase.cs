/*
 * Empty base type for the player and team models in SessionInitData.
 */
namespace Tellazo.Session
{
    public abstract class InitModelBase
    {
        
    }
}
