using System.Collections.Generic;

/// <summary>
/// One level sequence (UserProfile picks one per player): its id, the levels it covers, and the
/// unlock levels and tutorial levels it sets over the defaults.
/// </summary>
[System.Serializable]
public class LevelSequenceDetails
{
    public int sequenceId;
    public int startLevel;
    public int endLevel;
    public List<ObjectSequence> objectSequence = new List<ObjectSequence>();
    public List<HelpDetails> helpOrderDetails = new List<HelpDetails>();
}
