/*
 * Maps one item of the offer table for the DynamoDB object persistence model, with each property
 * stored as an attribute of the same name: strings for the key and dates, numbers for the
 * counters.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One player's progress through a dynamic offer: UniqueId plus OfferDate ("yyyy-MM-dd") form the
/// key. The counters start at 0 so that the "#a = #a + :val" updates find them.
/// </summary>
[DynamoDBTable("fb_dynamic_offers_individuals_data")]
public class IndividualUserOfferData
{
    /// <summary>
    /// The hash key alone does not identify a row; it does so only together with OfferDate, so one
    /// player holds one row per offer date.
    /// </summary>
    [DynamoDBHashKey]
    public string UniqueId { get; set; }

    /// <summary>
    /// Rows of one player sort by this string character by character, which matches date order only
    /// for a fixed-width, year-first format.
    /// </summary>
    [DynamoDBRangeKey]
    public string OfferDate { get; set; }

    [DynamoDBProperty]
    public string OfferStartDate { get; set; }

    [DynamoDBProperty]
    public int OfferId { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromCoinShop { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromCoinShop { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromLFBanner { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromShop { get; set; }

    [DynamoDBProperty]
    public int PopupClicked { get; set; }

    [DynamoDBProperty]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public int TotalSalePurchases { get; set; }

    [DynamoDBProperty]
    public int OfferByModule { get; set; }

    [DynamoDBProperty]
    public int CountDownButtonClick { get; set; }

    [DynamoDBProperty]
    public int OfferStarted { get; set; }

    [DynamoDBProperty]
    public int ShopVisit { get; set; }

    [DynamoDBProperty]
    public int CoinShopVisit { get; set; }

    /// <summary>
    /// This is kept as a string, as is UpdatedDateTime, so the model does no date conversion.
    /// </summary>
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }

    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
