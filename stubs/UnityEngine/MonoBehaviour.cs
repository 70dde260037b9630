// Stand-in for Unity's MonoBehaviour: the base of the game's scripts. The engine finds their messages (Awake,
// OnEnable, Start, Update, ...) by name; coroutines and Invoke calls run on EngineLoop's frames.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;
		MethodInfo[] m_FrameMessages;

		internal MethodInfo[] FrameMessages => m_FrameMessages ?? (m_FrameMessages = EngineLoop.FrameMessagesOf(GetType()));

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutineNamed(routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		/// <summary>Starts the IEnumerator method of that name (public or not); StopCoroutine(methodName) can stop it.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			int argc = value == null ? 0 : 1;
			var method = EngineLoop.FindMethod(GetType(), methodName, argc, typeof(MonoBehaviour))
				?? EngineLoop.FindMethod(GetType(), methodName, 1 - argc, typeof(MonoBehaviour));
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)EngineLoop.Invoke(this, method, method.GetParameters().Length == 0 ? null : new[] { value });
			return routine == null ? null : StartCoroutineNamed(routine, methodName);
		}

		internal Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			if (routine == null)
			{
				throw new System.NullReferenceException("routine is null");
			}
			var co = new Coroutine(this, routine, methodName);
			EngineLoop.s_Coroutines.Add(co);
			co.Resume();
			return co;
		}

		/// <summary>Stops the coroutines of this script that were started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in EngineLoop.s_Coroutines)
			{
				if (co.m_Owner == this && co.m_MethodName == methodName)
				{
					co.Stop();
				}
			}
		}

		internal void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineLoop.s_Coroutines)
			{
				if (co.m_Owner == this)
				{
					co.Stop();
				}
			}
		}

		// ---- Invoke ----

		/// <summary>Calls the method of that name (no parameters) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.s_Invokes.Add(new InvokeCall { target = this, methodName = methodName, time = Time.time + time, repeatRate = 0f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.s_Invokes.Add(new InvokeCall { target = this, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		internal void CancelInvoke()
		{
			CancelInvoke(null);
		}

		public void CancelInvoke(string methodName)
		{
			foreach (InvokeCall call in EngineLoop.s_Invokes)
			{
				if (call.target == this && (methodName == null || call.methodName == methodName))
				{
					call.cancelled = true;
				}
			}
		}

		public bool IsInvoking(string methodName)
		{
			foreach (InvokeCall call in EngineLoop.s_Invokes)
			{
				if (!call.cancelled && call.target == this && (methodName == null || call.methodName == methodName))
				{
					return true;
				}
			}
			return false;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
