/*
 * Turns an inspector list of name and path pairs into a lookup during Awake, then answers path
 * queries by name and returns an empty string for unknown names.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ResourceConfig : MonoBehaviour
{
    public static ResourceConfig Main;

    [SerializeField]
    private List<ResourceInfo> _allResourcesList;

    private Dictionary<string, string> _allResourcesContainerDict;

    private void Awake()
    {
        // Main points to the last instance whose Awake ran; queries made before any Awake find it
        // null.
        Main = this;
        _allResourcesContainerDict = new Dictionary<string, string>();
        foreach (ResourceInfo rInfo in _allResourcesList)
        {
            // Names must be unique: a repeated name makes Add throw and leaves the rest of the
            // list unloaded.
            _allResourcesContainerDict.Add(rInfo.name, rInfo.path);
        }
        _allResourcesList.Clear();
        // From here on only the dictionary holds the pairs.
        _allResourcesList = null;
    }

    /// <summary>
    /// Get path using unique key
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public string GetAssetPath(string name)
    {
        return _allResourcesContainerDict.ContainsKey(name) ? _allResourcesContainerDict[name] : string.Empty;
    }
    /// <summary>
    /// Get path using IEnumerable List or list of unique key;
    /// </summary>
    /// <param name="keys"></param>
    /// <returns></returns>
    public IEnumerable<string> GetAssetPathAtRange(IEnumerable<string> keys)
    {
        List<string> pathList = new List<string>();
        foreach (string key in keys)
        {
            // An unknown key still adds an empty entry, so output position i always matches input
            // key i.
            pathList.Add(_allResourcesContainerDict.ContainsKey(key) ? _allResourcesContainerDict[key] : string.Empty);
        }
        return pathList;
    }
}

/// <summary>
/// One inspector row pairing a lookup name with a Resources path.
/// </summary>
[System.Serializable]
public class ResourceInfo
{
    public string name;
    public string path;
}
