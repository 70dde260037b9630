/// <summary>
/// A player's entry on a tournament leaderboard.
/// </summary>
public class TournamentPlayersDetails
{
    public string Unique_Id;
    public int Tournament_Id;
    public int SlotNo;
    public int Score;
    public string Name;

    /// <summary>
    /// Leaves every field at its default: null for Unique_Id and Name, 0 for the numbers.
    /// </summary>
    public TournamentPlayersDetails()
    {
    }

    /// <summary>
    /// Copies each argument, unchecked, into the field of the same name.
    /// </summary>
    public TournamentPlayersDetails(string _Unique_Id, int _Tournament_Id, int _SlotNo, int _Score, string _Name)
    {
        Unique_Id = _Unique_Id;
        Tournament_Id = _Tournament_Id;
        SlotNo = _SlotNo;
        Score = _Score;
        Name = _Name;
    }
}
