/*
 * Saves and loads objects as JSON text files under Unity's persistent data path. Helpers test for
 * and delete a file of the same name.
 */
using System.IO;
using UnityEngine;

public static class IOManager
{
    public static string fileExtension = ".txt";

    static string GetFullPath(this string fileName)
    {
        // No separator is added, so fileName "/save" becomes the persistent data path followed by
        // "/save.txt". Changing fileExtension affects every later call.
        return Application.persistentDataPath + fileName + fileExtension;
    }

    public static void SaveFile<T>(T saveMe, string fileName)
    {
        string toSave = JsonUtility.ToJson(saveMe);
        TextWriter writer = new StreamWriter(GetFullPath(fileName));
        writer.Write(toSave);
        writer.Close();
    }

    public static T LoadFile<T>(string fileName) where T : class
    {
        string toLoad = null;
        // The StreamReader constructor throws when the file is missing, so check Exists first.
        TextReader reader = new StreamReader(GetFullPath(fileName));
        toLoad = reader.ReadToEnd();
        reader.Close();

        return JsonUtility.FromJson<T>(toLoad);
    }

    /// <summary>
    /// checks if a file exists
    /// </summary>
    public static bool Exists(string fileName)
    {
        if (File.Exists(GetFullPath(fileName)))
            return true;

        return false;
    }

    /// <summary>
    /// deletes an asset from disk
    /// </summary>
    public static void DeleteAsset(string fileName)
    {
        fileName = GetFullPath(fileName);
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
    }
}
