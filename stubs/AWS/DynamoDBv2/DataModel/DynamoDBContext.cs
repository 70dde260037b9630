// Stand-in for the AWS SDK for Unity's Amazon.DynamoDBv2.DataModel.DynamoDBContext: loads and saves
// [DynamoDBTable] record classes (see ItemMapper) in the same in-memory tables as its
// AmazonDynamoDBClient. A save updates the stored item as the SDK's did: mapped members are written,
// null ones removed, and attributes the class does not map are kept. Callbacks come on a later frame.
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using StandIns;

namespace Amazon.DynamoDBv2.DataModel
{
	public class DynamoDBContext
	{
		readonly IAmazonDynamoDB client;

		public DynamoDBContext(IAmazonDynamoDB client)
		{
			this.client = client;
		}

		public void LoadAsync<T>(object hashKey, AmazonDynamoDBCallback<T> callback, AsyncOptions asyncOptions = null)
		{
			Load(hashKey, null, callback);
		}

		public void LoadAsync<T>(object hashKey, object rangeKey, AmazonDynamoDBCallback<T> callback, AsyncOptions asyncOptions = null)
		{
			Load(hashKey, rangeKey, callback);
		}

		void Load<T>(object hashKey, object rangeKey, AmazonDynamoDBCallback<T> callback)
		{
			AmazonDynamoDBResult<T> result = new AmazonDynamoDBResult<T>();
			try
			{
				ItemMapper mapper = ItemMapper.For(typeof(T));
				Dictionary<string, AttributeValue> item = ((AmazonDynamoDBClient)client).GetStoredItem(mapper.TableName, mapper.Key(hashKey, rangeKey));
				if (item != null)
					result.Result = (T)mapper.FromItem(item);
			}
			catch (Exception e)
			{
				result.Exception = e;
			}
			if (callback != null)
				SdkCallbacks.Post(() => callback(result));
		}

		public void SaveAsync<T>(T value, AmazonDynamoDBCallback callback = null, AsyncOptions asyncOptions = null)
		{
			Save(value, callback);
		}

		public void SaveAsync<T>(T value, DynamoDBOperationConfig operationConfig, AmazonDynamoDBCallback callback = null, AsyncOptions asyncOptions = null)
		{
			Save(value, callback);
		}

		void Save<T>(T value, AmazonDynamoDBCallback callback)
		{
			AmazonDynamoDBResult result = new AmazonDynamoDBResult();
			try
			{
				ItemMapper mapper = ItemMapper.For(value.GetType());
				((AmazonDynamoDBClient)client).SaveStoredItem(mapper.TableName, mapper.ToAttributes(value));
			}
			catch (Exception e)
			{
				result.Exception = e;
			}
			if (callback != null)
				SdkCallbacks.Post(() => callback(result));
		}
	}
}
