/*
 * Maps one item of the fb_dynamic_offers_all_data DynamoDB table for the AWS SDK's object
 * persistence model, which stores each property under an attribute of the same name. OfferScreen
 * feeds this table on closing: it passes the offer's DynamoDB name, the purchase type, the popup
 * as source and the click flag to DataBaseManager.UpdateAllUsersOfferTable.
 */
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Totals of one dynamic offer over all players, keyed by OfferTitle. The counters start at 0 so
/// that the "#a = #a + :val" updates find them; Amazon, Google, Ios, Samsung and Facebook count
/// per platform.
/// </summary>
[DynamoDBTable("fb_dynamic_offers_all_data")]
public class OfferDataForAllUsers
{
    /// <summary>
    /// This is the only key. No range key is declared, so one item per OfferTitle holds all of that
    /// offer's counters.
    /// </summary>
    [DynamoDBHashKey]
    public string OfferTitle { get; set; }

    [DynamoDBProperty]
    public int TotalAffectedUsers { get; set; }

    /// <summary>
    /// Each purchase source has three counters: a total, then a coin count and a bundle count. The
    /// Shop, LFBanner and Popup groups below follow this coin-shop pattern.
    /// </summary>
    [DynamoDBProperty]
    public int TotalPurchaseFromCoinShop { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromCoinShop { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromCoinShop { get; set; }

    [DynamoDBProperty]
    public int TotalPurchaseFromShop { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromShop { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop { get; set; }

    [DynamoDBProperty]
    public int TotalPurchaseFromLFBanner { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromLFBanner { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner { get; set; }

    [DynamoDBProperty]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public int PopupClicked { get; set; }

    [DynamoDBProperty]
    public int TotalPurchaseFromPopup { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int Amazon { get; set; }

    [DynamoDBProperty]
    public int Google { get; set; }

    [DynamoDBProperty]
    public int Ios { get; set; }

    [DynamoDBProperty]
    public int Samsung { get; set; }

    [DynamoDBProperty]
    public int Facebook { get; set; }

    [DynamoDBProperty]
    public int CountDownButtonClick { get; set; }

    [DynamoDBProperty]
    public int ShopVisit { get; set; }

    [DynamoDBProperty]
    public int CoinShopVisit { get; set; }
}
