/// <summary>
/// Kind of tournament. The name doubles as the Theme of the tournament's level records.
/// </summary>
public enum TournamentTypes
{
    Level_5,
    Level_10,
    TrophyTournament
}
