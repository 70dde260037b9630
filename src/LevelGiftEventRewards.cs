/// <summary>
/// A gift box placed on a level by the level-gift event; the box prefab is "LevelGiftBox_" plus its
/// type.
/// </summary>
[System.Serializable]
public class LevelGiftEventRewards
{
    public int Level;
    public LevelGiftEventController.GiftboxType GiftType;
}
