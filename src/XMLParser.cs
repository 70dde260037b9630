using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads and writes the game's XML: templates shipped in Resources, and the player's files under
/// Application.persistentDataPath (downloaded levels in the PersistantDirectory sub-folders).
/// A file saved with encrypt set holds the document encrypted with DataEncryptor; parsing with
/// encrypted set reads such a file, and also a file that was saved plain.
/// </summary>
public static class XMLParser
{
    public enum FileLocation
    {
        ApplicationResource,
        PersistantResource
    }

    public enum PersistantDirectory
    {
        Episodelevels,
        CommonLevels,
        SpecialLevels
    }

    private const string NoDirectory = "None";

    /// <summary>
    /// Gives the parsed document, or null when the file is absent or is not readable XML.
    /// An ApplicationResource name is a Resources path without extension ("DataFiles/UserData");
    /// a PersistantResource name is a file name ("UserData.xml"), optionally in one of the
    /// PersistantDirectory folders.
    /// </summary>
    public static XDocument ParseXML(string fileName, FileLocation location, bool encrypted = false, string directory = NoDirectory)
    {
        string text = null;
        if (location == FileLocation.ApplicationResource)
        {
            TextAsset asset = Resources.Load<TextAsset>(fileName);
            if (asset != null)
                text = asset.text;
        }
        else
        {
            string path = GetPersistentPath(fileName, directory);
            if (File.Exists(path))
                text = File.ReadAllText(path);
        }

        if (string.IsNullOrEmpty(text))
            return null;

        try
        {
            if (encrypted && !text.TrimStart().StartsWith("<"))
                text = DataEncryptor.Decrypt(text.Trim());
            return XDocument.Parse(text);
        }
        catch (System.Exception e)
        {
            Debug.LogError("XMLParser: " + fileName + " could not be parsed: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Saves the document under persistentDataPath with the given file name.
    /// </summary>
    public static void SaveXML(XDocument document, string fileName, bool encrypt = false)
    {
        WriteDocument(document, GetPersistentPath(fileName, NoDirectory), encrypt);
    }

    /// <summary>
    /// Saves the document in a sub-folder of persistentDataPath, creating the folder if needed.
    /// </summary>
    public static void SaveXMLToPath(XDocument document, string fileName, string directory, bool encrypt)
    {
        WriteDocument(document, GetPersistentPath(fileName, directory), encrypt);
    }

    public static bool FileExists(string fileName, FileLocation location)
    {
        if (location == FileLocation.ApplicationResource)
            return Resources.Load<TextAsset>(fileName) != null;
        return File.Exists(GetPersistentPath(fileName, NoDirectory));
    }

    public static bool FileExistsInDirectory(string fileName, string directory)
    {
        return File.Exists(GetPersistentPath(fileName, directory));
    }

    public static bool DirectoryExists(string directory)
    {
        return Directory.Exists(Path.Combine(Application.persistentDataPath, directory));
    }

    public static void DeleteFile(string fileName, string directory)
    {
        string path = GetPersistentPath(fileName, directory);
        if (File.Exists(path))
            File.Delete(path);
    }

    private static string GetPersistentPath(string fileName, string directory)
    {
        if (string.IsNullOrEmpty(directory) || directory == NoDirectory)
            return Path.Combine(Application.persistentDataPath, fileName);
        return Path.Combine(Application.persistentDataPath, directory, fileName);
    }

    private static void WriteDocument(XDocument document, string path, bool encrypt)
    {
        string folder = Path.GetDirectoryName(path);
        if (!Directory.Exists(folder))
            Directory.CreateDirectory(folder);

        string text = document.ToString();
        if (encrypt)
            text = DataEncryptor.Encrypt(text);
        File.WriteAllText(path, text);
    }
}
