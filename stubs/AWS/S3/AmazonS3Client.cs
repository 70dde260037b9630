// Stand-in for the AWS SDK for Unity's Amazon.S3.IAmazonS3 and AmazonS3Client: buckets are folders
// under the folder the GAME_S3_FOLDER environment variable names, an object <bucket>/<key> is the file
// <folder>/<bucket>/<key>. With no folder set, or no such folder or file, a call ends with an
// Exception (no such bucket / key). No network. Callbacks come on a later frame.
using System;
using System.IO;
using System.Linq;
using Amazon.Runtime;
using StandIns;
using Amazon.S3.Model;

namespace Amazon.S3
{
	public interface IAmazonS3
	{
		void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null);
		void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);
	}

	public class AmazonS3Client : IAmazonS3
	{
		public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		static string BucketFolder(string bucketName)
		{
			string root = Environment.GetEnvironmentVariable("GAME_S3_FOLDER");
			string folder = string.IsNullOrEmpty(root) || string.IsNullOrEmpty(bucketName) ? null : Path.Combine(root, bucketName);
			if (folder == null || !Directory.Exists(folder))
				throw new Exception("NoSuchBucket: The specified bucket does not exist");
			return folder;
		}

		static void Run<TRequest, TResponse>(Func<TResponse> call, AmazonServiceCallback<TRequest, TResponse> callback)
		{
			AmazonServiceResult<TRequest, TResponse> result = new AmazonServiceResult<TRequest, TResponse>();
			try
			{
				result.Response = call();
			}
			catch (Exception e)
			{
				result.Exception = e;
			}
			if (callback != null)
				SdkCallbacks.Post(() => callback(result));
		}

		public void GetObjectAsync(string bucketName, string key, AmazonServiceCallback<GetObjectRequest, GetObjectResponse> callback, AsyncOptions options = null)
		{
			Run(() =>
			{
				string file = Path.Combine(BucketFolder(bucketName), key ?? string.Empty);
				if (string.IsNullOrEmpty(key) || !File.Exists(file))
					throw new Exception("NoSuchKey: The specified key does not exist.");
				return new GetObjectResponse { ResponseStream = new MemoryStream(File.ReadAllBytes(file)) };
			}, callback);
		}

		public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null)
		{
			Run(() =>
			{
				string folder = BucketFolder(request.BucketName);
				ListObjectsResponse response = new ListObjectsResponse();
				foreach (string key in Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
					.Select(f => Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/'))
					.Where(k => string.IsNullOrEmpty(request.Prefix) || k.StartsWith(request.Prefix, StringComparison.Ordinal))
					.OrderBy(k => k, StringComparer.Ordinal))
					response.S3Objects.Add(new S3Object { Key = key });
				return response;
			}, callback);
		}
	}
}
