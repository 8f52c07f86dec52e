/*
 * A config asset lists module configs. Each typed config lazily creates one module instance and
 * keeps it. When InitModule is called, the config passes itself to that module's Initialize, so
 * repeated calls reinitialize the same module.
 */
using UnityEngine;

public class GameConfig : ScriptableObject
{
    [HideInInspector]
    public ModuleConfig[] allConfigs;
}

public abstract class ModuleConfig : ScriptableObject
{
    public abstract IModule InitModule();
}

public abstract class ModuleConfig<T> : ModuleConfig where T : IModule, new()
{
    private T module;

    public T GetModuleInstance()
    {
        if (module == null)
        {
            module = new T();
        }
        return module;
    }

    public override IModule InitModule()
    {
        T instance = GetModuleInstance();
        instance.Initialize(this);

        return instance;
    }
}
