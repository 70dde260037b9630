/// <summary>
/// One row of the "fb_constants" table: a setting's name (a DataBaseManager.FBConstants name) and
/// its value as text.
/// </summary>
public class FBConstantsData
{
    public string ConstantName;
    public string Value;
}
