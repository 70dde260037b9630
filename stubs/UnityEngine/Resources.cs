// Stand-in for Unity's Resources and TextAsset: text assets are read from the Resources folder beside the running
// assembly; anything else asked for is a blank placeholder of the asked type (a prefab is an empty GameObject
// template kept out of the scene), unless the host gave one with EngineLoop.SetResource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		/// <summary>The bytes read as UTF-8 (a byte-order mark is dropped).</summary>
		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_Given = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Set(string path, Object asset) { s_Given[path] = asset; }

		internal static void Forget()
		{
			s_Given.Clear();
			s_Loaded.Clear();
		}

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>
		/// The asset at path (relative to Resources/, no extension). A text file there gives a TextAsset. Otherwise a
		/// placeholder of the asked type (a GameObject when no type is asked); but a missing file in a folder that
		/// holds text files is a missing text asset: null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Given.TryGetValue(path, out Object given))
			{
				return systemTypeInstance.IsInstanceOfType(given) ? given : null;
			}
			var key = (path, systemTypeInstance);
			if (s_Loaded.TryGetValue(key, out Object loaded) && loaded != null)
			{
				return loaded;
			}
			string file = TextFile(path);
			if (file != null)
			{
				loaded = systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? NewTextAsset(file) : null;
			}
			else if (systemTypeInstance == typeof(TextAsset) || (systemTypeInstance == typeof(Object) && HoldsTextFiles(path)))
			{
				loaded = null;
			}
			else
			{
				loaded = Placeholder(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, LastPart(path));
			}
			s_Loaded[key] = loaded;
			return loaded;
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

		/// <summary>The text assets in the folder at path (placeholders have no folder, so none of them).</summary>
		internal static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var found = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				{
					if (s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
					{
						found.Add(NewTextAsset(file));
					}
				}
			}
			return found.ToArray();
		}

		public static void UnloadUnusedAssets() { }

		static string TextFile(string path)
		{
			foreach (string extension in s_TextExtensions)
			{
				string file = Path.Combine(Root, path + extension);
				if (File.Exists(file))
				{
					return file;
				}
			}
			return null;
		}

		static bool HoldsTextFiles(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			return Directory.Exists(dir) && Directory.GetFiles(dir).Any(f => s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
		}

		static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

		static TextAsset NewTextAsset(string file) => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };

		/// <summary>A blank object of the type: a GameObject template (with a RectTransform, which serves where a Transform
		/// is asked too), a ScriptableObject, or any other asset type, made by its parameterless constructor or, lacking
		/// one, without a constructor.</summary>
		static Object Placeholder(Type type, string name)
		{
			Object asset;
			if (type == typeof(GameObject))
			{
				GameObject template = GameObject.CreateTemplate(name);
				template.AddComponent<RectTransform>();
				asset = template;
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject template = GameObject.CreateTemplate(name);
				asset = template.GetComponent(type) ?? template.AddComponent(type);
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = ScriptableObject.CreateInstance(type);
			}
			else if (type.IsAbstract)
			{
				return null;
			}
			else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				asset = (Object)Activator.CreateInstance(type, true);
			}
			else
			{
				asset = (Object)RuntimeHelpers.GetUninitializedObject(type);
				asset.InitUnconstructed();
			}
			asset.name = name;
			return asset;
		}
	}
}
