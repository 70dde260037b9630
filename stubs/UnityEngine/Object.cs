// Stand-in for Unity's Object: the base of everything the engine owns. A destroyed Object compares equal to null
// (Unity's "fake null"); Instantiate copies a GameObject hierarchy with its components; Destroy acts at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { HideInHierarchy = 1, HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;

		int m_InstanceID = ++s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		/// <summary>An object made without running its constructor (a placeholder asset) gets its id here.</summary>
		internal void InitUnconstructed()
		{
			m_InstanceID = ++s_NextId;
			m_Name = "";
		}

		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) { m_Name = value; }

		public HideFlags hideFlags { get; set; }

		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		// ---- fake null ----

		static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !IsNull(exists);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

		public override int GetHashCode() => m_InstanceID;

		// ---- creating and destroying ----

		public static Object Instantiate(Object original)
		{
			if ((object)original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject go)
			{
				return Cloner.Clone(go, out _);
			}
			if (original is Component component)
			{
				Cloner.Clone(component.gameObject, out Dictionary<Object, Object> map);
				return (Object)map[component];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.m_InstanceID = ++s_NextId;
			copy.m_Name = original.m_Name + "(Clone)";
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		/// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null && !obj.m_Destroyed)
			{
				EngineLoop.DestroyLater(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineLoop.DestroyNow(obj);
		}

		/// <summary>Keeps a root GameObject (or the root a component sits on) when another scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		// ---- finding ----

		/// <summary>The first component of the type on an active scene object.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (go.activeInHierarchy)
				{
					if (type.IsInstanceOfType(go))
					{
						return go;
					}
					Component c = go.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		internal static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (go.activeInHierarchy)
				{
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					foreach (Component c in go.m_Components)
					{
						if (type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			return found.ToArray();
		}

		internal static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
	}

	/// <summary>
	/// Instantiate's copy of a GameObject hierarchy. Each component is made anew (its constructor and field initialisers
	/// run), then its fields are copied as Unity's serialiser would: for the game's scripts the serialised fields
	/// (public or [SerializeField], not [NonSerialized]); for the engine's own components all their fields.
	/// References to objects inside the copied hierarchy are pointed at their copies; lists, arrays and
	/// [Serializable] classes are copied by value.
	/// </summary>
	static class Cloner
	{
		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		public static GameObject Clone(GameObject original, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(original, null, map, pairs);
			foreach (var pair in pairs)
			{
				if (pair.Key is Behaviour b)
				{
					((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
				}
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			}
			copy.name = original.name + "(Clone)";
			copy.MoveIntoScene();
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = GameObject.CreateTemplate(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			if (source.transform is RectTransform)
			{
				copy.AddComponent<RectTransform>();
			}
			copy.transform.CopyFrom(source.transform);
			if (parent != null)
			{
				copy.transform.m_Parent = parent;
				parent.m_Children.Add(copy.transform);
			}
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.m_Components)
			{
				if (!(c is Transform))
				{
					Component made = copy.CreateComponent(c.GetType());
					map[c] = made;
					pairs.Add(new KeyValuePair<Component, Component>(c, made));
				}
			}
			foreach (Transform child in source.transform.m_Children)
			{
				CopyTree(child.gameObject, copy.transform, map, pairs);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo field in FieldsOf(type))
			{
				object value = field.GetValue(from);
				if (TryCopyValue(value, field.FieldType, map, depth, out object copied))
				{
					field.SetValue(to, copied);
				}
			}
		}

		/// <summary>The fields copied for the type: declared below the engine's base classes.</summary>
		static FieldInfo[] FieldsOf(Type type)
		{
			if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					bool engineType = t.Assembly == s_EngineAssembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (typeof(Delegate).IsAssignableFrom(f.FieldType))
						{
							continue;
						}
						if (engineType || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType)))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_Fields[type] = fields;
			}
			return fields;
		}

		static bool IsSystemType(Type t) => t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"));

		static Type ListElement(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		/// <summary>What Unity's serialiser keeps in a script's field.</summary>
		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			Type element = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : ListElement(t);
			if (element != null)
			{
				return !element.IsArray && ListElement(element) == null && IsSerializable(element);
			}
			if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || IsSystemType(t))
			{
				return false;
			}
			return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>The value the copy gets; false when the field is left as the copy's constructor made it.</summary>
		static bool TryCopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copied)
		{
			copied = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return true;
			}
			if (value is Object obj)
			{
				copied = map.TryGetValue(obj, out Object inside) ? inside : obj;
				return true;
			}
			if (value is Delegate)
			{
				return false;
			}
			Type type = value.GetType();
			if (type.IsValueType)
			{
				return true;
			}
			if (depth >= 7)
			{
				return false;
			}
			if (value is Array array)
			{
				Type elementType = type.GetElementType();
				Array newArray = Array.CreateInstance(elementType, typeof(Delegate).IsAssignableFrom(elementType) ? 0 : array.Length);
				for (int i = 0; i < newArray.Length; i++)
				{
					TryCopyValue(array.GetValue(i), elementType, map, depth + 1, out object e);
					newArray.SetValue(e, i);
				}
				copied = newArray;
				return true;
			}
			Type listElement = ListElement(type);
			if (listElement != null)
			{
				var newList = (IList)Activator.CreateInstance(type);
				if (!typeof(Delegate).IsAssignableFrom(listElement))
				{
					foreach (object item in (IList)value)
					{
						TryCopyValue(item, listElement, map, depth + 1, out object e);
						newList.Add(e);
					}
				}
				copied = newList;
				return true;
			}
			if (IsSystemType(type))
			{
				return false;
			}
			object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, instance, type, map, depth + 1);
			copied = instance;
			return true;
		}
	}
}
