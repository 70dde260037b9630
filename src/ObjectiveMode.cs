/// <summary>
/// Kind of level objective. The names are parsed from server rows, and the number picks the
/// "objective-N" icon on the level result screens (Regular is 0, the bosses 1 to 3).
/// </summary>
public enum ObjectiveMode
{
    Regular = 0,
    Boss1 = 1,
    Boss2 = 2,
    Boss3 = 3
}
