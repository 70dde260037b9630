// Stand-in for Unity's Input: there is no touch screen and no keyboard here, so there are no touches
// and no key is down.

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

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}
}
