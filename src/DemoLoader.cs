/*
 * Looks up asset paths by name in ResourceConfig, pairs each name with its path, and hands the
 * pairs to ResourceLoader. ResourceLoader loads the prefabs over the following frames and calls
 * back to instantiate them under this object. ResourceConfig must have run its Awake before this
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using Tellazo.ResourceManagement;

public class DemoLoader : MonoBehaviour
{
    [SerializeField]
    private List<string> assetList;

    [SerializeField]
    private List<GameObject> gObjList;

    private void Start()
    {
        //---------------SINGLE ASSET --------------
        Debug.Log(ResourceConfig.Main.GetAssetPath("Player1"));

        //---------------RANGE ASSETS---------------
        List<string> assetPaths = new List<string>();
        // The returned paths line up with assetList by index, and a name without an entry yields
        // an empty string.
        assetPaths = (List<string>)ResourceConfig.Main.GetAssetPathAtRange(assetList);
        foreach (var entity in assetPaths)
        {
            Debug.Log(entity);
        }

        //---------------PREPARING LOADED DICTONARY TO BE PASSED AS DEMO-------------

        Dictionary<string, string> dataDict = new Dictionary<string, string>();
        for(int i = 0; i < assetPaths.Count; i++)
        {
            // Names in assetList must be unique, since Dictionary.Add throws on a repeated key.
            dataDict.Add(assetList[i],assetPaths[i]);
        }

        if (dataDict != null)
        {
            //----------------RESOURCE LOADER FETCH PREFAB AT SPECIFIED PATH----------------
            Tellazo.ResourceManagement.ResourceLoader.Main.GetPrefabAtRange(dataDict,m_InstantiateLoadedObjects);
        }

    }

    //[PRIVATE]
    /// <summary>
    /// Instantiate the loaded dictonary gObj prefabs
    /// </summary>
    /// <param name="loadedObjects"></param>
    private void m_InstantiateLoadedObjects(Dictionary<string, GameObject> loadedObjects)
    {
        if (loadedObjects != null)
        {
            foreach (KeyValuePair<string, GameObject> entry in loadedObjects)
            {
                gObjList.Add (entry.Value);
                Debug.Log(string.Empty+entry.Key);
                Debug.Log(string.Empty+entry.Value);
                // Each loaded prefab is cloned as a child of this object's transform. The callback
                // arrives frames after Start, once every path has been loaded.
                Instantiate(entry.Value, transform);
            }
        }
    }
}
