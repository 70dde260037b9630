// Stand-in for the AWS SDK for Unity's callback results: AmazonServiceResult<TRequest, TResponse>,
// AmazonServiceCallback<TRequest, TResponse> and AsyncOptions. A call's outcome is either a Response
// or an Exception; the callback gets it on a later frame.
using System;

namespace Amazon.Runtime
{
	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TResponse Response { get; internal set; }
		public Exception Exception { get; internal set; }

		internal AmazonServiceResult()
		{
		}
	}

	public class AsyncOptions
	{
	}
}
