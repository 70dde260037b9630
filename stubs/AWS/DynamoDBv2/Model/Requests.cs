// Stand-in for the AWS SDK's DynamoDB request and response classes that the game builds and reads:
// QueryRequest/Response, ScanRequest/Response, UpdateItemRequest/Response, BatchWriteItemRequest/
// Response, WriteRequest and PutRequest. Collections start empty, as the SDK's did.
using System.Collections.Generic;

namespace Amazon.DynamoDBv2.Model
{
	/// <summary>
	/// Unlike the SDK's QueryRequest, this one has no ExpressionAttributeNames or Limit.
	/// </summary>
	public class QueryRequest
	{
		public string TableName { get; set; }
		public string IndexName { get; set; }
		public string KeyConditionExpression { get; set; }
		public Dictionary<string, Condition> KeyConditions { get; set; } = new Dictionary<string, Condition>();
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
		public bool ScanIndexForward { get; set; } = true;
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; } = new Dictionary<string, AttributeValue>();
		public string ProjectionExpression { get; set; }
		public ReturnConsumedCapacity ReturnConsumedCapacity { get; set; }
	}

	public class QueryResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; } = new Dictionary<string, AttributeValue>();
	}

	public class ScanRequest
	{
		public string TableName { get; set; }
		public Dictionary<string, AttributeValue> ExclusiveStartKey { get; set; } = new Dictionary<string, AttributeValue>();
		public string FilterExpression { get; set; }
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
	}

	public class ScanResponse
	{
		public List<Dictionary<string, AttributeValue>> Items { get; set; } = new List<Dictionary<string, AttributeValue>>();
		public Dictionary<string, AttributeValue> LastEvaluatedKey { get; set; } = new Dictionary<string, AttributeValue>();
	}

	public class UpdateItemRequest
	{
		public string TableName { get; set; }
		public Dictionary<string, AttributeValue> Key { get; set; } = new Dictionary<string, AttributeValue>();
		public string UpdateExpression { get; set; }
		public string ConditionExpression { get; set; }
		public Dictionary<string, string> ExpressionAttributeNames { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, AttributeValue> ExpressionAttributeValues { get; set; } = new Dictionary<string, AttributeValue>();
	}

	/// <summary>
	/// The SDK's UpdateItemResponse also carries Attributes and ConsumedCapacity; this one carries
	/// nothing.
	/// </summary>
	public class UpdateItemResponse
	{
	}

	public class BatchWriteItemRequest
	{
		public Dictionary<string, List<WriteRequest>> RequestItems { get; set; } = new Dictionary<string, List<WriteRequest>>();
	}

	/// <summary>
	/// The SDK's BatchWriteItemResponse reports UnprocessedItems; this one has no such member.
	/// </summary>
	public class BatchWriteItemResponse
	{
	}

	public class WriteRequest
	{
		public PutRequest PutRequest { get; set; }
	}

	public class PutRequest
	{
		public Dictionary<string, AttributeValue> Item { get; set; } = new Dictionary<string, AttributeValue>();
	}
}
