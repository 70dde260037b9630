/// <summary>
/// State of a quest. The names are stored in and parsed from the Status attribute of QuestDetails.xml.
/// </summary>
public enum QuestStatus
{
    Deactive,
    Active,
    Finished
}
