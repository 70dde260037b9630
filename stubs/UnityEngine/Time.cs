// Stand-in for Unity's Time: game time advanced by EngineLoop in fixed steps of 1/60 s.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime => deltaTime;
		internal static float fixedTime { get; set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static int frameCount { get; set; }
		/// <summary>Game time since the loop started (the stand-in has no wall clock and no time scale).</summary>
		public static float realtimeSinceStartup => time;

		internal static void Reset()
		{
			time = deltaTime = fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
