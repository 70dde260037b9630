// Stand-in for the Ultimate Mobile billing plugin's UM_InAppProduct, UM_BillingConnectionResult and
// UM_PurchaseResult: a product as the game registers it, and the answers of Connect and Purchase.
public class UM_InAppProduct
{
	public string id { get; set; }
	public string IOSId { get; set; }
	public string AndroidId { get; set; }
	public bool IsConsumable { get; set; }
	public string LocalizedPrice { get; set; }
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
	public string message;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
	public string TransactionId;
}
