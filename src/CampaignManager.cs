using UnityEngine;

/// <summary>
/// Where the install came from, as the store's install referrer gives it ("utm_source" of the
/// referrer); "Organic" when the install came from no campaign. Kept in PlayerPrefs
/// "CampaignSource" once known.
/// </summary>
public class CampaignManager : Singleton<CampaignManager>
{
    public string CampaignSource
    {
        get { return PlayerPrefs.GetString("CampaignSource", "Organic"); }
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("CampaignSource"))
            return;

        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = activity != null ? activity.Call<AndroidJavaObject>("getIntent") : null;
        string referrer = intent != null ? intent.Call<string>("getStringExtra", "referrer") : null;
        if (string.IsNullOrEmpty(referrer))
            return;

        foreach (string part in referrer.Split('&'))
        {
            string[] pair = part.Split('=');
            if (pair.Length == 2 && pair[0] == "utm_source" && pair[1].Length > 0)
            {
                PlayerPrefs.SetString("CampaignSource", pair[1]);
                PlayerPrefs.Save();
            }
        }
    }
}
