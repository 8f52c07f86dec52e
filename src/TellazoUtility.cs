/*
 * Lazily created singleton offering a typed lookup: DoesExist returns the value stored under a key
 * when its runtime type is exactly T, and default(T) otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TellazoUtility
{
    private static TellazoUtility _instance;
    public static TellazoUtility GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TellazoUtility();
            }
            return _instance;
        }
    }

    public T DoesExist<T>(Dictionary<string, object> pContainer, string pKey)
    {
        if (pContainer.ContainsKey(pKey))
        {
            object _object = pContainer[pKey];
            // Only an exact type match counts: for example, a boxed int requested as long returns
            // default, which is 0.
            if (_object.GetType() == typeof(T))
            {
                return (T)_object;
            }
        }
        return default(T);
    }
}
