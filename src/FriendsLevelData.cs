/// <summary>
/// A friend's best score on one level.
/// </summary>
public class FriendsLevelData
{
    public string FB_Id;
    public int LevelNo;
    public int LevelScore;
    public string Unique_Id;

    public FriendsLevelData()
    {
    }

    public FriendsLevelData(string _FB_Id, int _LevelNo, int _LevelScore, string _Unique_Id = "")
    {
        FB_Id = _FB_Id;
        LevelNo = _LevelNo;
        LevelScore = _LevelScore;
        Unique_Id = _Unique_Id;
    }
}
