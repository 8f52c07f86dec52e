/// <summary>
/// Module lifecycle: Initialize with a ModuleConfig, then Dispose when finished.
/// </summary>
public interface IModule
{
    void Initialize(ModuleConfig config);
    void Dispose();
}
