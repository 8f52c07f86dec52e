/*
 * Keeps a static registry of modules keyed by type name. On Awake it asks each non-null config in
 * the assigned GameConfig to create and initialize its module, then registers the result.
 * BaseModule routes the untyped Initialize to a typed overload.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseModule<C> : IModule where C : ModuleConfig
{

    public void Initialize(ModuleConfig config)
    {
        // Throws InvalidCastException if the config is not of type C.
        Initialize((C)config);
    }

	public virtual void Initialize(C config)
    {
        //no-op
    }

    public virtual void Dispose()
    {

    }
}

public class ModuleManager : MonoBehaviour
{
	private static Dictionary<string, IModule> allModules = new Dictionary<string, IModule>();
	
	public GameConfig config;
	
	public static T GetModule<T>() where T : IModule
	{
		// Throws KeyNotFoundException when nothing is registered under the name. Awake registers
		// by runtime type, so ask for the concrete module class.
		return (T) allModules[typeof(T).Name];
	}
	
	/// <summary>
	/// Adds an Isingleton module to app modules tracker
	/// </summary>
	/// <param name="module"> Module which is to be added to</param>
	public static void AddModule<T>(T module) where T : IModule
	{
		allModules[typeof(T).Name] = module;
	}

	public static void AddModule(IModule module)
	{
		allModules[module.GetType().Name] = module;
	}

	public static void RemoveModule<T>() where T : IModule
	{
		allModules.Remove((typeof(T)).Name);
	}

	public static void RemoveModule(IModule module)
	{
		allModules.Remove(module.GetType().Name);
	}
	
	void Awake()
	{
		for(int i = 0; i < config.allConfigs.Length; i++)
		{
			if(config.allConfigs[i] != null)
			{
				IModule module = config.allConfigs[i].InitModule();
				AddModule(module);
			}
		}
    }
}
