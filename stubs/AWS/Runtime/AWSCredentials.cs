// Stand-in for the AWS SDK for Unity's Amazon.Runtime.AWSCredentials: the base of the credentials
// the clients are built with. The stand-in server asks for none.
namespace Amazon.Runtime
{
	public abstract class AWSCredentials
	{
	}
}
