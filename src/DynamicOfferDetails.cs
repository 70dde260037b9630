using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// A server-defined offer, keyed by its id (DataBaseManager.UserOfferId). Sku is a comma-separated
/// list of store SKUs; the counts are the rewards of the bundle SKUs, Coins those of the coin SKUs.
/// </summary>
[DynamoDBTable("fb_dynamic_offers")]
public class DynamicOfferDetails
{
    [DynamoDBHashKey]
    public int OfferId { get; set; }

    [DynamoDBProperty]
    public string Title { get; set; }

    [DynamoDBProperty]
    public string DynamoDBName { get; set; }

    /// <summary>
    /// "Both", "Bundle" or the coins kind (OfferController.GetOfferType).
    /// </summary>
    [DynamoDBProperty]
    public string Type { get; set; }

    [DynamoDBProperty]
    public string Sku { get; set; }

    [DynamoDBProperty]
    public int DiscountValue { get; set; }

    [DynamoDBProperty]
    public int CoinsDiscountValue { get; set; }

    [DynamoDBProperty]
    public int BundleCoins { get; set; }

    [DynamoDBProperty]
    public int Coins { get; set; }

    [DynamoDBProperty]
    public int VerticalStripe { get; set; }

    [DynamoDBProperty]
    public int HammerPower { get; set; }

    [DynamoDBProperty]
    public int ExtraMoves { get; set; }

    [DynamoDBProperty]
    public int BombPower { get; set; }

    [DynamoDBProperty]
    public int RainbowPower { get; set; }

    [DynamoDBProperty]
    public int ShufflePower { get; set; }

    [DynamoDBProperty]
    public int HorizontalStripe { get; set; }

    /// <summary>
    /// Hours of infinite lives.
    /// </summary>
    [DynamoDBProperty]
    public int InfiniteLife { get; set; }

    [DynamoDBProperty]
    public float Hours { get; set; }

    [DynamoDBProperty]
    public float CountdownHours { get; set; }
}
