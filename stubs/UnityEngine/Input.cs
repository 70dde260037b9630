// Stand-in for Unity's Input: there is no touch screen and no keyboard here, so there are no touches,
// and a key is down only when the host presses it (PressKey), for one frame.

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static bool touchPressureSupported
		{
			get { return false; }
		}

		static KeyCode s_Key;
		internal static int s_KeyFrame = -1;

		/// <summary>Host hook: the key is down in the next frame, and only in that one, as a device key pressed once.</summary>
		public static void PressKey(KeyCode key)
		{
			s_Key = key;
			s_KeyFrame = Time.frameCount + 1;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == s_Key && Time.frameCount == s_KeyFrame;
		}
	}
}
