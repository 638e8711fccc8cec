/*
 * Generic JSON file store that serializes each object with JsonFx into a .json file named by its
 * key in the persistent data folder. Retrieve also keeps the object it last read in ObjectTray.
 * Update replaces a file by deleting it and storing again. GetPath creates the folder when it is
 * missing, before any read or write.
 */
using System.IO;
using JsonFx.Json;
using UnityEngine;

public class DataStore<T>
{
    public T ObjectTray { get; private set; }

    private string currentFilePath = Application.persistentDataPath + "/";

    private string extension = ".json";

    public void Store(T objectToStore, string fileName)
    {
        var path = GetPath(fileName);
        using (var writer = File.CreateText(path))
        {
            writer.Write(JsonWriter.Serialize(objectToStore));
        }
    }

    public T Retrieve(string _fileName)
    {

        var path = GetPath(_fileName);
        var file = new FileInfo(path);

        if (file.Exists)
        {
            using (var reader = new StreamReader(path))
            {
                // Deserialized fresh on each call, so ObjectTray is replaced, not merged.
                ObjectTray = JsonReader.Deserialize<T>(reader.ReadToEnd());
            }
        }
        else
        {
            // A missing file gives the type's default (null for classes) and logs an error instead
            // of throwing.
            ObjectTray = default(T);
            Debug.LogError(path + " not found");
        }
        return ObjectTray;
    }

    public void Update(T objectToUpdate, string fileName)
    {
        var path = GetPath(fileName);
        var file = new FileInfo(path);

        // Deleting only an existing file lets Update also create new keys without the error that
        // Delete logs.
        if (file.Exists)
            Delete(fileName);

        Store(objectToUpdate, fileName);
    }

    public void Delete(string fileName)
    {
        var path = GetPath(fileName);
        var file = new FileInfo(path);

        if (file.Exists)
        {
            file.Delete();

        }
        else
        {
            Debug.LogError("You can not delete " + path + " because it does not exist.");
        }
    }

    private string GetPath(string objectId)
    {
        // For example, the key save maps to persistentDataPath/save.json.
        var path = currentFilePath + objectId + extension;
        var directory = new DirectoryInfo(currentFilePath);

        //if the directory does not exist, create it.
        if (!directory.Exists)
        {
            directory.Create();
        }

        return path;
    }
    
}
