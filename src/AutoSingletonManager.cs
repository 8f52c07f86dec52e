using System;
using UnityEngine;


public abstract class AutoSingletonManager : MonoBehaviour
{

}

/// <summary>
/// for unity base class
/// We do not want to make our singleton instance core dynamic singleton
/// </summary>
public abstract class AutoSingletonManager<T> : AutoSingletonManager where T : AutoSingletonManager
{
	/// <summary>
	/// With the class constraint, == compares references and bypasses UnityEngine.Object's
	/// overloaded ==. A destroyed instance therefore still counts as non-null.
	/// </summary>
	static bool Compare<U>(U x, U y) where U : class
	{
		return x == y;
	}

	private static T _instance;

	public static T Instance
	{
		get
		{
			if (!Compare<T>(null, _instance))
			{
				return _instance;
			}

			InitInstance(true);

			return _instance;
		}
	}

	/// <summary>
	/// Awake registers the instance without calling InitManager. Only creation through Instance
	/// calls InitManager.
	/// </summary>
	public void Awake()
	{
		InitInstance(false);
	}

	public static void InitInstance(bool shouldInitManager)
	{
		Type type = typeof(T);

		_instance = FindObjectOfType<T>();
		if (Compare<T>(null, _instance))
		{
			_instance = new GameObject(type.Name).AddComponent<T>();
		}
		if (shouldInitManager)
		{
			(_instance as AutoSingletonManager<T>).InitManager();
		}
	}
	public virtual void InitManager()
	{
		//no-op
	}

}
