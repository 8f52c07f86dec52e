/// <summary>
/// Object pool limited to reference types: get an object, release one, or release all.
/// </summary>
public interface IPool<T> where T : class
{
    T GetObject();
    void ReleaseObject(T pooledObject);
    void ReleaseAllObjects();
}
