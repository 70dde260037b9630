using System.Collections.Generic;

/// <summary>
/// A coin-pack product: its store SKU and the rewards it grants.
/// </summary>
[System.Serializable]
public class CoinData
{
    public string sku;
    public List<PurchaseRewards> purchaserewardsdata = new List<PurchaseRewards>();
}
