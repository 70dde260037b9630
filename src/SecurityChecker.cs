using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the store's licence server, through the device, whether this install is licensed, and
/// reports the answer on a later frame through OnLicenseCheckResultEvent. Only the server's
/// LICENSED response makes the install genuine; any other answer, or none, counts as not
/// licensed.
/// </summary>
public class SecurityChecker : Singleton<SecurityChecker>
{
    private const string LicensingPluginClass = "com.unity3d.player.LicenseCheck";

    // Response codes of the store's licence server.
    public const int LICENSED = 0x0100;
    public const int NOT_LICENSED = 0x0231;
    public const int RETRY = 0x0123;

    public static event Action<AppSecurityResult> OnLicenseCheckResultEvent;

    public void CheckAppLicense()
    {
        StartCoroutine(RunLicenseCheck());
    }

    private IEnumerator RunLicenseCheck()
    {
        AndroidJavaClass licensing = new AndroidJavaClass(LicensingPluginClass);
        int responseCode = licensing.CallStatic<int>("checkLicense", Application.identifier);
        int errorCode = licensing.CallStatic<int>("getErrorCode");

        // The licence server answers asynchronously.
        yield return null;

        AppSecurityResult result = new AppSecurityResult();
        result.isGenuineCheckAvailable = true;
        result.isGenuine = responseCode == LICENSED;
        result.licenseStatusCode = (responseCode == LICENSED || responseCode == RETRY) ? responseCode : NOT_LICENSED;
        result.licenseErrorCode = errorCode;

        if (OnLicenseCheckResultEvent != null)
            OnLicenseCheckResultEvent(result);
    }
}
