/// <summary>
/// A friend's profile summary, read from the profile table by Facebook id.
/// </summary>
public class FriendsAllData
{
    public string FB_Id;
    public string Unique_Id;
    public int LastUnlockedLevel;
    public int Coin;
}
