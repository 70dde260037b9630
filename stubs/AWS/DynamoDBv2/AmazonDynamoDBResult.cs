// Stand-in for the AWS SDK for Unity's DynamoDB callback types: AmazonDynamoDBCallback(<T>) and
// AmazonDynamoDBResult(<T>), what DynamoDBContext hands back on a later frame.
using System;

namespace Amazon.DynamoDBv2
{
	public delegate void AmazonDynamoDBCallback(AmazonDynamoDBResult result);

	public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

	public class AmazonDynamoDBResult
	{
		public Exception Exception { get; internal set; }

		internal AmazonDynamoDBResult()
		{
		}
	}

	public class AmazonDynamoDBResult<T> : AmazonDynamoDBResult
	{
		public T Result { get; internal set; }

		internal AmazonDynamoDBResult()
		{
		}
	}
}
