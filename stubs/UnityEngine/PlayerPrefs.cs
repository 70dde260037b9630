// Stand-in for Unity's PlayerPrefs: int, float and string values kept in PlayerPrefs.xml under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		/// <summary>
		/// Unity does not keep prefs in a file under persistentDataPath; on Windows, for example,
		/// it uses the registry.
		/// </summary>
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml");

		/// <summary>The values of the file at the current persistentDataPath (read again when the path changes).</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = new Dictionary<string, object>();
					s_LoadedFrom = path;
					if (File.Exists(path))
					{
						foreach (XElement pref in XDocument.Load(path).Root.Elements("pref"))
						{
							string key = (string)pref.Attribute("key"), value = (string)pref.Attribute("value");
							switch ((string)pref.Attribute("type"))
							{
								case "int": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
								case "float": s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
								default: s_Values[key] = value; break;
							}
						}
					}
				}
				return s_Values;
			}
		}

		internal static void Forget()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		/// <summary>
		/// Each setter rewrites the whole file at once, whereas Unity keeps changes in memory and
		/// writes them to disk on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

		public static void Save()
		{
			var root = new XElement("PlayerPrefs");
			foreach (var pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				root.Add(new XElement("pref", new XAttribute("key", pair.Key), new XAttribute("type", type), new XAttribute("value", value)));
			}
			new XDocument(root).Save(FilePath);
		}
	}
}
