/*
 * Loads a set of prefabs from Resources one after another and hands the finished name-to-object
 * map to a callback. GetPrefabAtRange copies the pairs into parallel key and path lists and resets
 * the counter. m_LoadResources then starts one coroutine per path; each completion stores the
 * result, advances the counter and starts the next load. The callback runs once every path has
 * been loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Tellazo.ResourceManagement
{
    public class ResourceLoader : MonoBehaviour
    {

        #region CONSTRUCTOR

        public static ResourceLoader Main
        {
            get
            {
                // Created as a new GameObject on first access when no instance is cached.
                if (_ResourceLoader == null)
                {
                    GameObject instance = new GameObject("ResourceLoader");
                    instance.AddComponent<ResourceLoader>();
                    _ResourceLoader = instance.GetComponent<ResourceLoader>();
                }
                return _ResourceLoader;
            }
        }

        #endregion

        #region VARIABLES
        private static ResourceLoader _ResourceLoader;
        private Dictionary<string, GameObject> loadedDict;

        private Action<Dictionary<string, GameObject>> onFillDictionaryDone;
        private List<string> keyList;
        private List<string> valList;
        private int currentCount;
        #endregion

        #region PUBLIC FUNCTION
        public void GetPrefabAtRange(Dictionary<string, string> dataDict, Action<Dictionary<string, GameObject>> callback)
        {
            // All load state is reset here on every call.
            loadedDict = new Dictionary<string, GameObject>();

            keyList = new List<string>();
            valList = new List<string>();
            currentCount = 0;
            // Keys and paths keep the dictionary's enumeration order, which sets the loading
            // order.
            foreach (KeyValuePair<string, string> entry in dataDict)
            {
                keyList.Add(entry.Key);
                valList.Add(entry.Value);
            }
            Debug.Log(keyList.Count.ToString());

            onFillDictionaryDone = callback;
            // With an empty dictionary the callback runs at once, before this method returns, with
            // an empty map.
            m_LoadResources();
        }
        #endregion

        #region PRIVATE FUNCTION

        private void m_LoadResources()
        {
            if(currentCount < keyList.Count)
            {
                StartCoroutine(i_LoadGameObjectFromResourcesFolder(valList[currentCount], (gameObject) =>
                {
                    if(keyList.Count > currentCount)
                    {
                        // Keys come from a dictionary, so each is added once. Example: with two
                        // entries, path 0 loads and is stored, the count becomes 1, path 1 loads
                        // and is stored, and then the count of 2 equals the list size and the
                        // callback runs.
                        loadedDict.Add(keyList[currentCount], gameObject);
                        currentCount++;
                        m_LoadResources();
                    }
                }));
            }
            else
            {
                if(onFillDictionaryDone != null)
                    onFillDictionaryDone(loadedDict);
            }
        }

        private IEnumerator i_LoadGameObjectFromResourcesFolder(string path, System.Action<GameObject> gObjcallback)
        {
            ResourceRequest loadAsync = Resources.LoadAsync(path);
            // Checked once per frame until Unity finishes the load.
            while (!loadAsync.isDone)
            {
                yield return null;
            }
            // An asset that fails to load or is not a GameObject arrives as null and is stored as
            // null.
            gObjcallback(loadAsync.asset as GameObject);
        }
        #endregion
    }
}
