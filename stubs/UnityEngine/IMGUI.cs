// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUISkin): the calls keep their
// values and draw nothing. A button is never pressed, a text field and a toggle give back their input,
// a scroll view keeps its position and a window keeps its rect (its contents are not run).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();

		internal GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
		}

		public static GUIStyle none { get; } = new GUIStyle();
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			return text;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			return clientRect;
		}
	}
}
