using System.Collections.Generic;

/// <summary>
/// One store product of the game's catalogue. Prices are display text: price with its currency
/// symbol, baseprice the plain USD tier ("4.99") and actualprice the price before the discount.
/// rewardtext is the coin count as text; isconsumable is 1 for a consumable product.
/// </summary>
[System.Serializable]
public class SkuData
{
    public string sku;
    public string price;
    public string baseprice;
    public string actualprice;
    public string currencycode;
    public long priceamountmicros;
    public string inappdescription;
    public string rewardtext;
    public int isconsumable;
    public int discount;
    public List<PurchaseRewards> purchaserewardsdata = new List<PurchaseRewards>();
}
