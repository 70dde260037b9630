// Stand-in for the AWS SDK for Unity's Amazon.RegionEndpoint: the named regions the game picks.
// The stand-in server is local, so a region only names where a Cognito identity id says it came from.
namespace Amazon
{
	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
		public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2");

		internal readonly string systemName;

		RegionEndpoint(string systemName)
		{
			this.systemName = systemName;
		}
	}
}
