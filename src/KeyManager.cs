/*
 * Reads the settings XML on the first lookup and keeps it as two flat dictionaries: field values
 * by name, and plug-in keys under "plugIn/key". Every public getter goes through LoadSettings, so
 * callers need no set-up call first. The typed getters fall back to the caller's default when a
 * field is missing or does not parse.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Build and plug-in settings, read once from the settings file Resources/Settings/KeyManager.xml:
/// &lt;Field name="..." value="..."/&gt; for feature switches and versions, and
/// &lt;PlugIn name="..."&gt;&lt;Key name="..." value="..."/&gt;&lt;/PlugIn&gt; for SDK keys.
/// A setting that is absent gives the caller's default.
/// </summary>
public class KeyManager : Singleton<KeyManager>
{
    private const string SettingsResource = "Settings/KeyManager";

    /// <summary>
    /// This is null until the first lookup, and its being non-null marks the settings as loaded.
    /// </summary>
    private Dictionary<string, string> fields;
    private Dictionary<string, string> plugInKeys;

    public string GetPlugInKey(string plugIn, string key, string defaultValue)
    {
        LoadSettings();
        string value;
        // The lookup uses the same "plugIn/key" join that LoadSettings uses when storing.
        if (plugInKeys.TryGetValue(plugIn + "/" + key, out value))
            return value;
        return defaultValue;
    }

    public bool GetFieldValue_bool(string fieldName, bool defaultValue)
    {
        string value;
        if (TryGetField(fieldName, out value))
        {
            bool result;
            // bool.TryParse accepts only "true" or "false" in any letter case, so a value such as
            // "1" or "yes" gives the default.
            if (bool.TryParse(value, out result))
                return result;
        }
        return defaultValue;
    }

    public int GetFieldValue_int(string fieldName, int defaultValue)
    {
        string value;
        if (TryGetField(fieldName, out value))
            return value.TryParseInt(defaultValue);
        return defaultValue;
    }

    public string GetFieldValue_string(string fieldName, string defaultValue)
    {
        string value;
        if (TryGetField(fieldName, out value))
            return value;
        return defaultValue;
    }

    private bool TryGetField(string fieldName, out string value)
    {
        LoadSettings();
        return fields.TryGetValue(fieldName, out value);
    }

    private void LoadSettings()
    {
        // After a missing file both dictionaries are still empty and non-null, so the load is
        // tried once and later lookups return defaults without logging again.
        if (fields != null)
            return;

        fields = new Dictionary<string, string>();
        plugInKeys = new Dictionary<string, string>();

        TextAsset settings = Resources.Load<TextAsset>(SettingsResource);
        if (settings == null || string.IsNullOrEmpty(settings.text))
        {
            Debug.LogError("KeyManager: settings file Resources/" + SettingsResource + " not found");
            return;
        }

        XDocument doc = XDocument.Parse(settings.text);
        foreach (XElement field in doc.Root.Descendants("Field"))
        {
            // A repeated name keeps the last Field's value, and a missing value attribute becomes
            // an empty string, which the string getter returns instead of the default.
            fields[(string)field.Attribute("name")] = (string)field.Attribute("value") ?? string.Empty;
        }
        foreach (XElement plugIn in doc.Root.Descendants("PlugIn"))
        {
            string plugInName = (string)plugIn.Attribute("name");
            // Only the direct Key children of a PlugIn are read, while Field and PlugIn elements
            // are found at any depth below the root.
            foreach (XElement key in plugIn.Elements("Key"))
            {
                plugInKeys[plugInName + "/" + (string)key.Attribute("name")] = (string)key.Attribute("value") ?? string.Empty;
            }
        }
    }
}
