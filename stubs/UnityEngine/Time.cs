// Stand-in for Unity's Time: game time advanced by EngineLoop in fixed steps of 1/60 s.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime => deltaTime;
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		/// <summary>Unscaled game time since the loop started (the stand-in has no wall clock).</summary>
		public static float realtimeSinceStartup => unscaledTime;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
