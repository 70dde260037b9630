// Stand-in for Unity's GameObject: a named node of the scene tree holding components, with tag, layer and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsPrefab;
		internal bool m_DontDestroyOnLoad;
		Transform m_Transform;

		/// <summary>The GameObject whose component is being constructed (Component's constructor reads it).</summary>
		[ThreadStatic] internal static GameObject s_Constructing;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false)
		{
			EngineLoop.s_Roots.Add(this);
		}

		GameObject(string name, bool prefab)
		{
			this.name = name;
			m_IsPrefab = prefab;
			m_Transform = (Transform)CreateComponent(typeof(Transform));
		}

		/// <summary>A GameObject kept out of the scene (a prefab template, or a copy being built).</summary>
		internal static GameObject CreateTemplate(string name) => new GameObject(name, true);

		internal void MoveOutOfScene()
		{
			transform.Detach();
			foreach (GameObject go in Subtree())
			{
				go.m_IsPrefab = true;
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour mb)
					{
						mb.m_Live = false;
						mb.StopAllCoroutines();
						EngineLoop.s_Behaviours.Remove(mb);
					}
				}
			}
		}

		internal void MoveIntoScene()
		{
			foreach (GameObject go in Subtree())
			{
				go.m_IsPrefab = false;
				foreach (Component c in go.m_Components)
				{
					if (c is MonoBehaviour mb)
					{
						EngineLoop.s_Behaviours.Add(mb);
					}
				}
			}
			EngineLoop.s_Roots.Add(this);
			EngineLoop.Refresh(this);
		}

		/// <summary>This object and all below it, depth first in hierarchy order.</summary>
		internal List<GameObject> Subtree()
		{
			var all = new List<GameObject>();
			AddSubtreeTo(all);
			return all;
		}

		internal void AddSubtreeTo(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in transform.m_Children)
			{
				child.gameObject.AddSubtreeTo(into);
			}
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is kept as the tag in this stub, while Unity throws when a tag that is not
		/// defined in the project's tag list is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub stores any int as the layer, while Unity only accepts layers 0 to 31 and logs
		/// an error for any other value.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && !m_IsPrefab && !m_Destroyed && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);
		internal bool CompareTag(string tag) => this.tag == tag;

		/// <summary>Activates or deactivates the object; scripts below get OnEnable/OnDisable (and Awake on first activation).</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (activeInHierarchy != was)
			{
				EngineLoop.Refresh(this);
			}
		}

		// ---- components ----

		internal Component CreateComponent(Type type)
		{
			GameObject outer = s_Constructing;
			s_Constructing = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.gameObject = this;
				m_Components.Add(c);
				return c;
			}
			finally
			{
				s_Constructing = outer;
			}
		}

		public Component AddComponent(Type componentType)
		{
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return null;
			}
			if (componentType == typeof(RectTransform))
			{
				return ToRectTransform();
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.m_Type0) == null)
				{
					AddComponent(require.m_Type0);
				}
			}
			Component c = CreateComponent(componentType);
			if (c is MonoBehaviour mb && !m_IsPrefab)
			{
				EngineLoop.s_Behaviours.Add(mb);
				EngineLoop.Refresh(mb);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Replaces the plain Transform by a RectTransform (as Unity does when a UI component is added).</summary>
		RectTransform ToRectTransform()
		{
			if (m_Transform is RectTransform rect)
			{
				return rect;
			}
			Transform old = m_Transform;
			rect = (RectTransform)CreateComponent(typeof(RectTransform));
			m_Components.Remove(rect);
			m_Components[m_Components.IndexOf(old)] = rect;
			rect.CopyFrom(old);
			rect.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
			{
				List<Transform> siblings = old.m_Parent.m_Children;
				siblings[siblings.IndexOf(old)] = rect;
			}
			rect.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rect.m_Children)
			{
				child.m_Parent = rect;
			}
			old.m_Children.Clear();
			old.m_Destroyed = true;
			m_Transform = rect;
			return rect;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		internal T[] GetComponents<T>()
		{
			var found = new List<T>();
			AddComponentsTo(found);
			return found.ToArray();
		}

		void AddComponentsTo<T>(List<T> into)
		{
			foreach (Component c in m_Components)
			{
				if (c is T found)
				{
					into.Add(found);
				}
			}
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		/// <summary>The first T on this object or below it, depth first; inactive objects only when asked.</summary>
		internal T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (GameObject go in Subtree())
			{
				if (includeInactive || go.activeInHierarchy)
				{
					T found = go.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			foreach (GameObject go in Subtree())
			{
				if (includeInactive || go.activeInHierarchy)
				{
					go.AddComponentsTo(found);
				}
			}
			return found.ToArray();
		}

		// ---- finding ----

		/// <summary>An active scene object by name, or by a path of names joined with '/' (a leading '/' means from a root).</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			string last = parts[parts.Length - 1];
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (go.name == last && go.activeInHierarchy && MatchesPath(go.transform, parts, fromRoot))
				{
					return go;
				}
			}
			return null;
		}

		static bool MatchesPath(Transform t, string[] parts, bool fromRoot)
		{
			int i = parts.Length - 1;
			for (; i >= 0 && parts[i].Length > 0; i--)
			{
				if (t == null || t.gameObject.name != parts[i])
				{
					return false;
				}
				t = t.m_Parent;
			}
			return !fromRoot || t == null;
		}

	}
}
