// Stand-in for the AWS SDK's Amazon.S3.Model classes the game uses: GetObjectRequest/Response
// (the object's bytes in ResponseStream), ListObjectsRequest/Response and S3Object.
using System.Collections.Generic;
using System.IO;

namespace Amazon.S3.Model
{
	public class GetObjectRequest
	{
	}

	public class GetObjectResponse
	{
		public Stream ResponseStream { get; internal set; }
	}

	public class ListObjectsRequest
	{
		public string BucketName { get; set; }
		public string Prefix { get; set; }
	}

	public class ListObjectsResponse
	{
		public List<S3Object> S3Objects { get; internal set; } = new List<S3Object>();
	}

	public class S3Object
	{
		public string Key { get; internal set; }
	}
}
