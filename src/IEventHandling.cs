/// <summary>
/// Pair of calls that subscribe an object's event handlers and later unsubscribe them.
/// </summary>
public interface IEventHandling
{
    void RegisterEvents();

    void UnRegisterEvents();
}
