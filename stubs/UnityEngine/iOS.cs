// Stand-in for Unity's UnityEngine.iOS.Device: this is no iOS device, so its generation is Unknown and a
// store review request does nothing.
namespace UnityEngine.iOS
{
	public enum DeviceGeneration
	{
		Unknown = 0,
		iPhone4 = 8
	}

	public static class Device
	{
		public static DeviceGeneration generation
		{
			get { return DeviceGeneration.Unknown; }
		}

		public static bool RequestStoreReview()
		{
			return false;
		}
	}
}
