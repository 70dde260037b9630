// Stand-in for Unity's Debug: log messages go to the console (and to EngineLoop.LogMessage, if the host set it).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>An Android release build.</summary>
		public static bool isDebugBuild => false;

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		internal static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			lock (typeof(Debug))
			{
				Console.WriteLine(line);
			}
			EngineLoop.LogMessage?.Invoke(type, text);
		}
	}
}
