/// <summary>
/// A level XML on the server that is newer than the local copy: its version folder number and
/// its file name.
/// </summary>
public class XmlVersionData
{
    public int version;
    public string xmlname;

    public XmlVersionData(int _version, string _xmlname)
    {
        version = _version;
        xmlname = _xmlname;
    }
}
