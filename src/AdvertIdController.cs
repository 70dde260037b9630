using UnityEngine;

/// <summary>
/// The device's advertising id, read once from the device's advertising-id service; empty when
/// the device gives none.
/// </summary>
public class AdvertIdController : Singleton<AdvertIdController>
{
    public string AdvertisingId = string.Empty;

    void Start()
    {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject adInfo = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient").CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
        if (adInfo != null)
            AdvertisingId = adInfo.Call<string>("getId") ?? string.Empty;
    }
}
