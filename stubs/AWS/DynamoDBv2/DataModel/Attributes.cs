// Stand-in for the AWS SDK's DynamoDB object-persistence attributes (Amazon.DynamoDBv2.DataModel):
// DynamoDBTable names a record class's table, DynamoDBHashKey and DynamoDBRangeKey mark its key,
// DynamoDBProperty marks a stored member.
// DynamoDBContext reads them by reflection.
using System;

namespace Amazon.DynamoDBv2.DataModel
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
	public sealed class DynamoDBTableAttribute : Attribute
	{
		internal string TableName { get; }

		public DynamoDBTableAttribute(string tableName)
		{
			TableName = tableName;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class DynamoDBPropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute
	{
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class DynamoDBRangeKeyAttribute : DynamoDBPropertyAttribute
	{
	}
}
