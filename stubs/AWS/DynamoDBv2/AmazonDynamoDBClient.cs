// Stand-in for the AWS SDK for Unity's Amazon.DynamoDBv2.AmazonDynamoDBClient: the game's server,
// kept in memory for the life of the process (LocalTables). Each call is carried out when it is
// made; its callback gets the response or the exception on a later frame, as the SDK's did.
// Results come in one page: LastEvaluatedKey is always empty, so ExclusiveStartKey is never needed.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using StandIns;

namespace Amazon.DynamoDBv2
{
	public class AmazonDynamoDBClient : IAmazonDynamoDB
	{
		public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		/// <summary>Empties every table of the stand-in server (for tests).</summary>
		public static void ResetStore()
		{
			LocalTables.Clear();
		}

		static void Run<TRequest, TResponse>(TRequest request, Func<TResponse> call, AmazonServiceCallback<TRequest, TResponse> callback)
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

		public void UpdateItemAsync(UpdateItemRequest request, AmazonServiceCallback<UpdateItemRequest, UpdateItemResponse> callback, AsyncOptions options = null)
		{
			Run(request, () =>
			{
				LocalTable table = LocalTables.Get(request.TableName);
				Dictionary<string, AttributeValue> stored = LocalTables.Find(table, request.Key);
				Dictionary<string, AttributeValue> before = stored ?? new Dictionary<string, AttributeValue>();
				if (!string.IsNullOrEmpty(request.ConditionExpression)
					&& !Expressions.Test(request.ConditionExpression, request.ExpressionAttributeNames, request.ExpressionAttributeValues, before))
					throw new Exception("ConditionalCheckFailedException: The conditional request failed");
				Dictionary<string, AttributeValue> after = LocalTables.Copy(before);
				foreach (KeyValuePair<string, AttributeValue> key in request.Key)
					after[key.Key] = key.Value.Clone();
				if (!string.IsNullOrEmpty(request.UpdateExpression))
					Expressions.Update(request.UpdateExpression, request.ExpressionAttributeNames, request.ExpressionAttributeValues, before, after);
				if (stored != null)
					table.Items[table.Items.IndexOf(stored)] = after;
				else
					table.Items.Add(after);
				return new UpdateItemResponse();
			}, callback);
		}

		public void QueryAsync(QueryRequest request, AmazonServiceCallback<QueryRequest, QueryResponse> callback, AsyncOptions options = null)
		{
			Run(request, () =>
			{
				LocalTable table = LocalTables.Get(request.TableName);
				IEnumerable<Dictionary<string, AttributeValue>> items;
				if (!string.IsNullOrEmpty(request.KeyConditionExpression))
					items = table.Items.Where(i => Expressions.Test(request.KeyConditionExpression, null, request.ExpressionAttributeValues, i));
				else if (request.KeyConditions != null && request.KeyConditions.Count > 0)
					items = table.Items.Where(i => request.KeyConditions.All(c => Matches(i, c.Key, c.Value)));
				else
					throw new Exception("ValidationException: Either the KeyConditions or KeyConditionExpression parameter must be specified in the request.");
				List<Dictionary<string, AttributeValue>> found = items.ToList();
				// A table's own items come in range key order; an index (looked up by the attributes its
				// condition names) keeps the order they were written in.
				if (string.IsNullOrEmpty(request.IndexName) && table.RangeKey != null)
					found = found.OrderBy(i => i.ContainsKey(table.RangeKey) ? i[table.RangeKey] : null, RangeOrder.Instance).ToList();
				if (!request.ScanIndexForward)
					found.Reverse();
				QueryResponse response = new QueryResponse();
				foreach (Dictionary<string, AttributeValue> item in found)
					response.Items.Add(Expressions.Project(request.ProjectionExpression, null, item));
				return response;
			}, callback);
		}

		static bool Matches(Dictionary<string, AttributeValue> item, string name, Condition condition)
		{
			if (condition.ComparisonOperator == null || condition.ComparisonOperator.Value != "EQ")
				throw new Exception("ValidationException: Unsupported comparison operator in KeyConditions");
			AttributeValue value;
			return item.TryGetValue(name, out value) && AttributeValue.Compare(value, condition.AttributeValueList[0]) == 0;
		}

		public void ScanAsync(ScanRequest request, AmazonServiceCallback<ScanRequest, ScanResponse> callback, AsyncOptions options = null)
		{
			Run(request, () =>
			{
				LocalTable table = LocalTables.Get(request.TableName);
				ScanResponse response = new ScanResponse();
				foreach (Dictionary<string, AttributeValue> item in table.Items)
				{
					if (string.IsNullOrEmpty(request.FilterExpression)
						|| Expressions.Test(request.FilterExpression, null, request.ExpressionAttributeValues, item))
						response.Items.Add(LocalTables.Copy(item));
				}
				return response;
			}, callback);
		}

		public void BatchWriteItemAsync(Dictionary<string, List<WriteRequest>> requestItems, AmazonServiceCallback<BatchWriteItemRequest, BatchWriteItemResponse> callback, AsyncOptions options = null)
		{
			BatchWriteItemRequest request = new BatchWriteItemRequest { RequestItems = requestItems };
			Run(request, () =>
			{
				// The whole batch is refused, with nothing written, if any item lacks its key.
				foreach (KeyValuePair<string, List<WriteRequest>> tableWrites in requestItems)
				{
					LocalTable table = LocalTables.Get(tableWrites.Key);
					foreach (WriteRequest write in tableWrites.Value)
						LocalTables.CheckKey(table, write.PutRequest.Item, true);
				}
				foreach (KeyValuePair<string, List<WriteRequest>> tableWrites in requestItems)
				{
					LocalTable table = LocalTables.Get(tableWrites.Key);
					foreach (WriteRequest write in tableWrites.Value)
						LocalTables.Put(table, write.PutRequest.Item);
				}
				return new BatchWriteItemResponse();
			}, callback);
		}

		/// <summary>DynamoDBContext's load: a copy of the stored item with this key, or null.</summary>
		internal Dictionary<string, AttributeValue> GetStoredItem(string tableName, Dictionary<string, AttributeValue> key)
		{
			Dictionary<string, AttributeValue> stored = LocalTables.Find(LocalTables.Get(tableName), key);
			return stored == null ? null : LocalTables.Copy(stored);
		}

		/// <summary>DynamoDBContext's save: writes the given attributes into the item with their key, removing
		/// those given as null and keeping any others the item holds.</summary>
		internal void SaveStoredItem(string tableName, Dictionary<string, AttributeValue> attributes)
		{
			LocalTable table = LocalTables.Get(tableName);
			Dictionary<string, AttributeValue> key = new Dictionary<string, AttributeValue>();
			foreach (string name in table.KeyNames)
				key[name] = attributes.ContainsKey(name) ? attributes[name] : null;
			Dictionary<string, AttributeValue> stored = LocalTables.Find(table, key);
			if (stored == null)
			{
				stored = new Dictionary<string, AttributeValue>();
				table.Items.Add(stored);
			}
			foreach (KeyValuePair<string, AttributeValue> attribute in attributes)
			{
				if (attribute.Value == null)
					stored.Remove(attribute.Key);
				else
					stored[attribute.Key] = attribute.Value.Clone();
			}
		}

		class RangeOrder : IComparer<AttributeValue>
		{
			internal static readonly RangeOrder Instance = new RangeOrder();

			public int Compare(AttributeValue a, AttributeValue b)
			{
				return AttributeValue.Compare(a, b) ?? 0;
			}
		}
	}
}
