/// <summary>
/// Contract for something switched on by Activate and off by Deactivate.
/// </summary>
public interface IPanel
{
    void Activate();

    void Deactivate();
}
