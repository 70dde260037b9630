// Stand-in for the AWS SDK's DynamoDB constant classes ComparisonOperator and ReturnConsumedCapacity
// (a ReturnConsumedCapacity may be given as its string, as the SDK allowed).
namespace Amazon.DynamoDBv2
{
	public class ComparisonOperator
	{
		public static readonly ComparisonOperator EQ = new ComparisonOperator("EQ");

		internal readonly string Value;

		ComparisonOperator(string value)
		{
			Value = value;
		}
	}

	public class ReturnConsumedCapacity
	{
		public static readonly ReturnConsumedCapacity TOTAL = new ReturnConsumedCapacity("TOTAL");

		internal readonly string Value;

		ReturnConsumedCapacity(string value)
		{
			Value = value;
		}

		public static implicit operator ReturnConsumedCapacity(string value)
		{
			return value == null ? null : new ReturnConsumedCapacity(value);
		}
	}
}
