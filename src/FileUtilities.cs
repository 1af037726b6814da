using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;

public static class FileUtilities
{
    /// <summary>
    /// Serialize given object to given directory.
    /// </summary>
    /// <returns><c>true</c>, if seriaze was successed, <c>false</c> otherwise.</returns>
    /// <param name="absolutePath">Absolute path(Directort + Name).</param>
    /// <param name="obj">Object for serialize.</param>
    public static bool XmlWriter<T>(string absolutePath, T obj)
    {
        // XmlSerializer handles only public types with a parameterless constructor and writes
        // their public fields and properties.
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        // File.Create overwrites an existing file. The method returns true on every normal return;
        // failures surface as exceptions.
        FileStream stream = File.Create(absolutePath);

        try
        {
            serializer.Serialize(stream, obj);
        }
        finally
        {
            stream.Close();
        }

        return true;
    }

    /// <summary>
    /// Deserialize from xml on given path.
    /// </summary>
    /// <returns><c>true</c>, if deserialize was successed, <c>false</c> otherwise.</returns>
    /// <param name="absolutePath">Path where there is file.</param>
    /// <param name="obj">Deserialized object</param>
    public static bool XmlReader<T>(string absolutePath, out T obj)
    {
        // False only when the file is missing; malformed XML throws instead.
        if (File.Exists(absolutePath))
        {
            FileStream stream = File.Open(absolutePath, FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                obj = (T)serializer.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }

            return true;
        }
        else
        {
            obj = default(T);
            return false;
        }

    }

    /// <summary>
    /// Deserialize from xml on given resourcePath. 
    /// </summary>
    /// <returns><c>true</c>, if resource reader was successed, <c>false</c> otherwise.</returns>
    /// <param name="resourcePath">Resource path where is the file.</param>
    /// <param name="obj">Deserialized object</param>
    public static bool XmlResourceReader<T>(string resourcePath, out T obj)
    {
        // resourcePath is relative to a Resources folder and has no file extension; a missing
        // asset or a non-text asset yields false.
        TextAsset _xml = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;

        if (_xml != null)
        {   
            TextReader reader = new StringReader(_xml.text);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            obj = (T)serializer.Deserialize(reader);

            return true;

        }
        else
        {
            obj = default(T);
            return false;
        }

    }  
}
