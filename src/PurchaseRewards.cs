/// <summary>
/// One reward line of a store product: rewardtype is "coins", "power-1" to "power-8", or
/// "power-20" (hours of infinite lives), and rewardvalue its amount.
/// </summary>
[System.Serializable]
public class PurchaseRewards
{
    public string rewardtype;
    public int rewardvalue;

    public PurchaseRewards()
    {
    }

    public PurchaseRewards(string _rewardtype, int _rewardvalue)
    {
        rewardtype = _rewardtype;
        rewardvalue = _rewardvalue;
    }
}
