using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Totals of one theme-sale condition over all players, keyed by ConditionTitle. The counters start
/// at 0 so that the "#a = #a + :val" updates find them; Amazon, Facebook, Google, Ios and Samsung
/// count per platform.
/// </summary>
[DynamoDBTable("gp_theme_sale_conditions_data")]
public class ThemeSaleConditionsData
{
    [DynamoDBHashKey]
    public string ConditionTitle { get; set; }

    [DynamoDBProperty]
    public int TotalAffectedUsers { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromButton { get; set; }

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromButton { get; set; }

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup { get; set; }

    [DynamoDBProperty]
    public int SaleButtonClicked { get; set; }

    [DynamoDBProperty]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public int PurchasedUsersFromButton { get; set; }

    [DynamoDBProperty]
    public int PurchasedUsersFromPopup { get; set; }

    [DynamoDBProperty]
    public int Amazon { get; set; }

    [DynamoDBProperty]
    public int Facebook { get; set; }

    [DynamoDBProperty]
    public int Google { get; set; }

    [DynamoDBProperty]
    public int Ios { get; set; }

    [DynamoDBProperty]
    public int Samsung { get; set; }
}
