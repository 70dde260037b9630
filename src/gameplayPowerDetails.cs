/// <summary>
/// One pack tier of a gameplayPowers entry, shown on the "layer-LevelId" row: how many powers it
/// gives, its coin price and the saving shown on its offer badge (0 for none).
/// </summary>
[System.Serializable]
public class gameplayPowerDetails
{
    public int LevelId;
    public int PowerCount;
    public int CoinValue;
    public int OfferValue;
}
