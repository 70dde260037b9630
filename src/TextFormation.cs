/// <summary>
/// One placeholder of a localized text (e.g. "###") and the value that replaces it.
/// </summary>
public class TextFormation
{
    public string placeholder;
    public string value;

    public TextFormation(string placeholder, string value)
    {
        this.placeholder = placeholder;
        this.value = value;
    }
}
