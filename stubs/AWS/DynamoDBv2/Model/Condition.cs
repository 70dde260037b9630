// Stand-in for the AWS SDK's Amazon.DynamoDBv2.Model.Condition: the legacy KeyConditions form of a
// query condition.
using System.Collections.Generic;

namespace Amazon.DynamoDBv2.Model
{
	public class Condition
	{
		public ComparisonOperator ComparisonOperator { get; set; }
		public List<AttributeValue> AttributeValueList { get; set; } = new List<AttributeValue>();
	}
}
