/// <summary>
/// The level at which one object or power unlocks: its id, the level, and its name (for example
/// "Hammer", "Horizontal_Stripe", "Vertical_Stripe").
/// </summary>
[System.Serializable]
public class ObjectSequence
{
    public int Id_obj;
    public int Level_obj;
    public string Desc_obj;
}
