/// <summary>
/// The answer of the store's licence check: whether the check could be made, whether the
/// install is genuine, and the licence server's response and error codes.
/// </summary>
public class AppSecurityResult
{
    public bool isGenuineCheckAvailable;
    public bool isGenuine;
    public int licenseStatusCode;
    public int licenseErrorCode;
}
