// Stand-in for Unity's Screen and SystemInfo: a 1080x1920 portrait phone screen whose orientation a
// host or test may set (width and height follow it); the device answers with neutral fixed values.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		Landscape = 3
	}

	public static class Screen
	{
		private const int ShortSide = 1080;
		private const int LongSide = 1920;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		public static int width
		{
			get { return orientation == ScreenOrientation.Portrait ? ShortSide : LongSide; }
		}

		public static int height
		{
			get { return orientation == ScreenOrientation.Portrait ? LongSide : ShortSide; }
		}

		public static float dpi
		{
			get { return 420f; }
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in device"; }
		}

		public static string deviceName
		{
			get { return "Stand-in device"; }
		}

		public static string operatingSystem
		{
			get { return "Stand-in OS"; }
		}

		// In megabytes.
		public static int systemMemorySize
		{
			get { return 2048; }
		}
	}
}
