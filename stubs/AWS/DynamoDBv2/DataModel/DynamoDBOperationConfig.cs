// Stand-in for the AWS SDK's Amazon.DynamoDBv2.DataModel.DynamoDBOperationConfig: per-call options of
// DynamoDBContext. The game passes one with nothing set, so it holds no options.
namespace Amazon.DynamoDBv2.DataModel
{
	public class DynamoDBOperationConfig
	{
	}
}
