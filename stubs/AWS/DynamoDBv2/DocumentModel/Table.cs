// Stand-in for the AWS SDK's Amazon.DynamoDBv2.DocumentModel.Table: the game only declares a field of
// this type and never loads one.
namespace Amazon.DynamoDBv2.DocumentModel
{
	public class Table
	{
		Table()
		{
		}
	}
}
