// Stand-in for Unity's Input: there is no touch screen and no keyboard here, so there are no touches
// and no key is down, unless a test presses one with SetKeyDown (a stand-in member, not Unity's).
using System.Collections.Generic;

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
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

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

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		// Stand-in only: a test marks a key as pressed (true) until it releases it (false).
		public static void SetKeyDown(KeyCode key, bool down)
		{
			if (down)
				keysDown.Add(key);
			else
				keysDown.Remove(key);
		}
	}
}
