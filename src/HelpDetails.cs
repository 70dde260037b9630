/// <summary>
/// One tutorial: its key (HelpDesc, matched by the help popup and the board) and the level it
/// shows on.
/// </summary>
[System.Serializable]
public class HelpDetails
{
    public string HelpDesc;
    public int HelpLevel;
}
