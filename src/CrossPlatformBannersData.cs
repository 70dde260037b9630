/*
 * Maps one item of a DynamoDB table through the AWS SDK's object persistence model, so each
 * attribute-marked property is read and written as an attribute of the same name.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Clicks and downloads of one cross-promotion game by one player: Unique_Id plus GameTitle form
/// the key.
/// </summary>
[DynamoDBTable("gp_cross_platform_banners_data")]
public class CrossPlatformBannersData
{
    /// <summary>
    /// Partition key: all of one player's items share it, and together with GameTitle it picks out
    /// one item per game.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public string GameTitle { get; set; }

    [DynamoDBProperty]
    public int Banner1 { get; set; }

    [DynamoDBProperty]
    public int Banner2 { get; set; }

    [DynamoDBProperty]
    public int Banner3 { get; set; }

    [DynamoDBProperty]
    public int Banner4 { get; set; }

    [DynamoDBProperty]
    public int EpisodeClick { get; set; }

    [DynamoDBProperty]
    public int LevelCompleteClick { get; set; }

    [DynamoDBProperty]
    public int LifeControllerClick { get; set; }

    [DynamoDBProperty]
    public int ClickDownload { get; set; }

    [DynamoDBProperty]
    public int DownloadStatus { get; set; }

    [DynamoDBProperty]
    public int IsPaying { get; set; }

    [DynamoDBProperty]
    public int FacebookLogin { get; set; }

    /// <summary>
    /// Both dates are kept as plain text, so nothing here checks their format.
    /// </summary>
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
