// The stand-in engine's host entry (no Unity counterpart): the scene's objects, the frame loop that the example
// and the tests drive, message dispatch by reflection, deferred destruction and scene changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Game time of one frame: the loop runs at a fixed 60 frames a second.</summary>
		internal const float FrameStep = 1f / 60f;

		/// <summary>Set by the host: SceneManager.LoadScene destroys the scene's objects, then calls this with the scene name.</summary>
		public static Action<string> SceneRequested;

		/// <summary>Optional: every Debug.Log* message, for a host or test that watches the log.</summary>
		public static Action<LogType, string> LogMessage;

		/// <summary>Set by Application.Quit; RunFrames stops after the frame in which it was set.</summary>
		public static bool Quit;

		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		internal static int s_FixedSteps;
		static bool s_InFrame, s_QuitPending;
		static string s_PendingScene;

		/// <summary>Runs n frames (stops early once Application.Quit was called).</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Quit; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs as many frames as cover the given span of game time.</summary>
		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameStep - 0.001f));
		}

		/// <summary>Destroys every object (OnDisable/OnDestroy are sent), drops coroutines, invokes and loaded resources, and resets time (and the UnbiasedTime clock's advance) and a pressed key.
		/// Objects that those messages create (a tween's host, for one) are destroyed too.</summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 3 && s_Roots.Count > 0; pass++)
			{
				foreach (GameObject root in s_Roots.ToArray())
				{
					DestroyNow(root);
				}
			}
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_FixedSteps = 0;
			s_PendingScene = null;
			s_InFrame = s_QuitPending = false;
			Quit = false;
			Time.Reset();
			Input.s_KeyFrame = -1;
			UnbiasedTime.s_Advance = TimeSpan.Zero;
			Resources.Forget();
			PlayerPrefs.Forget();
			Application.s_InternetReachability = NetworkReachability.NotReachable;
		}

		/// <summary>Points Application.persistentDataPath (and so the PlayerPrefs file) at the given folder.</summary>
		public static void SetPersistentDataPath(string dir)
		{
			Application.s_PersistentDataPath = dir;
		}

		/// <summary>Test hook: what Application.internetReachability reports (NotReachable until set, and again after Reset).
		/// Only the device's state: the services stay stand-ins and no network is used.</summary>
		public static void SetInternetReachability(NetworkReachability reachability)
		{
			Application.s_InternetReachability = reachability;
		}

		/// <summary>Makes Resources.Load(path) give this asset. A GameObject becomes a prefab template, kept out of the scene.</summary>
		public static void SetResource(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				go.MoveOutOfScene();
			}
			Resources.Set(path, asset);
		}

		/// <summary>Sends OnApplicationPause(paused) to the scene's scripts, as the device does when the app goes to or comes from the background.</summary>
		public static void SendApplicationPause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		// ---- the frame ----

		static void Frame()
		{
			s_InFrame = true;
			Time.frameCount++;
			Time.deltaTime = FrameStep;
			Time.time += Time.deltaTime;

			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				s_FixedSteps++;
				Dispatch(FixedUpdateMessage);
				RunCoroutines(Coroutine.Phase.Fixed);
			}
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started && mb.m_Live)
				{
					mb.m_Started = true;
					object routine = Call(mb, "Start");
					if (routine is System.Collections.IEnumerator e)
					{
						mb.StartCoroutineNamed(e, "Start");
					}
				}
			}
			Dispatch(UpdateMessage);
			RunInvokes();
			RunCoroutines(Coroutine.Phase.Update);
			Dispatch(LateUpdateMessage);
			RunCoroutines(Coroutine.Phase.EndOfFrame);

			for (int i = 0; i < s_Destroys.Count; i++)
			{
				if (s_Destroys[i].Value <= Time.time)
				{
					Object obj = s_Destroys[i].Key;
					s_Destroys.RemoveAt(i--);
					DestroyNow(obj);
				}
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_Invokes.RemoveAll(c => c.cancelled);
			s_InFrame = false;

			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadSceneNow(scene);
			}
			if (s_QuitPending)
			{
				s_QuitPending = false;
				Broadcast("OnApplicationQuit");
			}
		}

		static void Dispatch(int message)
		{
			int count = s_Behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Live && mb.m_Started)
				{
					MethodInfo method = mb.FrameMessages[message];
					if (method != null)
					{
						Invoke(mb, method, null);
					}
				}
			}
		}

		internal const int FixedUpdateMessage = 0, UpdateMessage = 1, LateUpdateMessage = 2;
		static readonly Dictionary<Type, MethodInfo[]> s_FrameMessages = new Dictionary<Type, MethodInfo[]>();

		/// <summary>The type's FixedUpdate, Update and LateUpdate methods (null where it has none).</summary>
		internal static MethodInfo[] FrameMessagesOf(Type type)
		{
			if (!s_FrameMessages.TryGetValue(type, out MethodInfo[] methods))
			{
				methods = new[] { "FixedUpdate", "Update", "LateUpdate" }.Select(m => FindMethod(type, m, 0, typeof(MonoBehaviour))).ToArray();
				s_FrameMessages[type] = methods;
			}
			return methods;
		}

		static void RunInvokes()
		{
			int count = s_Invokes.Count;
			for (int i = 0; i < count; i++)
			{
				InvokeCall call = s_Invokes[i];
				if (call.cancelled)
				{
					continue;
				}
				if (call.target.m_Destroyed)
				{
					call.cancelled = true;
					continue;
				}
				if (Time.time >= call.time)
				{
					if (call.repeatRate > 0f)
					{
						call.time += call.repeatRate;
					}
					else
					{
						call.cancelled = true;
					}
					MethodInfo method = FindMethod(call.target.GetType(), call.methodName, 0, typeof(MonoBehaviour));
					if (method == null)
					{
						Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.methodName + " couldn't be called.");
					}
					else
					{
						Invoke(call.target, method, null);
					}
				}
			}
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			int count = s_Coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = s_Coroutines[i];
				if (!co.m_Done && co.IsReady(phase))
				{
					co.Resume();
				}
			}
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The most derived instance method of that name (public or not) taking argc parameters, declared below stopAt.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argc, Type stopAt)
		{
			var key = (type, name, argc);
			if (!s_Methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; t != null && t != stopAt && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
						{
							found = m;
							break;
						}
					}
				}
				s_Methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls the method; an exception it throws is logged (with its stack) and the caller goes on, as in Unity.</summary>
		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static object Call(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo method = FindMethod(mb.GetType(), message, args.Length, typeof(MonoBehaviour));
			return method == null ? null : Invoke(mb, method, args);
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Live)
				{
					Call(mb, message, args);
				}
			}
		}

		// ---- activation ----

		/// <summary>Brings the scripts of go and its subtree in line with their active/enabled state: Awake once when
		/// first active, OnEnable/OnDisable on change; coroutines stop when the object goes inactive.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Refresh(mb);
				}
			}
			Transform t = go.transform;
			for (int i = 0; i < t.m_Children.Count; i++)
			{
				Transform child = t.m_Children[i];
				Refresh(child.gameObject);
				if (i < t.m_Children.Count && t.m_Children[i] != child)
				{
					i = t.m_Children.IndexOf(child);
				}
			}
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.gameObject.m_IsPrefab)
			{
				return;
			}
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
				active = mb.gameObject.activeInHierarchy;
			}
			bool live = active && mb.enabled && !mb.m_Destroyed;
			if (live && !mb.m_Live)
			{
				mb.m_Live = true;
				Call(mb, "OnEnable");
			}
			else if (!live && mb.m_Live)
			{
				mb.m_Live = false;
				Call(mb, "OnDisable");
			}
			if (!mb.gameObject.activeInHierarchy)
			{
				mb.StopAllCoroutines();
			}
		}

		// ---- destruction ----

		internal static void DestroyLater(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.m_Live)
						{
							mb.m_Live = false;
							Call(mb, "OnDisable");
						}
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.m_Awoken)
						{
							Call(mb, "OnDestroy");
						}
					}
				}
				go.transform.Detach();
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components)
					{
						Forget(c);
					}
					g.m_Destroyed = true;
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
			}
			else if (obj is Component component)
			{
				if (component is MonoBehaviour mb)
				{
					if (mb.m_Live)
					{
						mb.m_Live = false;
						Call(mb, "OnDisable");
					}
					if (mb.m_Awoken)
					{
						Call(mb, "OnDestroy");
					}
				}
				component.gameObject.m_Components.Remove(component);
				Forget(component);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				Collect(child.gameObject, into);
			}
		}

		static void Forget(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
			}
			c.m_Destroyed = true;
		}

		// ---- scenes and quitting ----

		internal static void RequestScene(string sceneName)
		{
			if (s_InFrame)
			{
				s_PendingScene = sceneName;
			}
			else
			{
				LoadSceneNow(sceneName);
			}
		}

		static void LoadSceneNow(string sceneName)
		{
			foreach (GameObject root in s_Roots.ToArray())
			{
				if (!root.m_DontDestroyOnLoad)
				{
					DestroyNow(root);
				}
			}
			SceneRequested?.Invoke(sceneName);
		}

		internal static void RequestQuit()
		{
			if (Quit)
			{
				return;
			}
			Quit = true;
			if (s_InFrame)
			{
				s_QuitPending = true;
			}
			else
			{
				Broadcast("OnApplicationQuit");
			}
		}

		// ---- lookups over the scene ----

		/// <summary>Every scene GameObject, depth first in hierarchy order.</summary>
		internal static List<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject root in s_Roots)
			{
				root.AddSubtreeTo(all);
			}
			return all;
		}
	}

	internal sealed class InvokeCall
	{
		public MonoBehaviour target;
		public string methodName;
		public float time, repeatRate;
		public bool cancelled;
	}
}
