// Stand-in for Unity's ScriptableObject: a data asset made by CreateInstance (it gets Awake and OnEnable).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				var method = EngineLoop.FindMethod(type, message, 0, typeof(ScriptableObject));
				if (method != null)
				{
					EngineLoop.Invoke(so, method, null);
				}
			}
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}
}
