// Stands in for the Unified Container inspector helper (IUnifiedContainer<T>): holds a serialized object reference and
// hands it out as the interface T.
using System;

[Serializable]
public abstract class IUnifiedContainer<TResult> where TResult : class
{
    public UnityEngine.Object ObjectField;

    public TResult Result
    {
        get { return ObjectField as TResult; }
        set { ObjectField = value as UnityEngine.Object; }
    }
}
