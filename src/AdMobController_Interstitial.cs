using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// Full-screen ad shown after some completed levels (LevelComplete). It is loaded once AdMob is
/// enabled, and loaded again after each show or failed load.
/// </summary>
public class AdMobController_Interstitial : Singleton<AdMobController_Interstitial>
{
    private InterstitialAd interstitial;

    private bool isAdLoaded;

    /// <summary>Levels below this never show the ad.</summary>
    public int MinLevelForInterstitial = 12;
    /// <summary>The ad shows on every this-many-th level.</summary>
    public int InterstitialLevelFrequency = 3;

#if UNITY_ANDROID
    private string adUnitId = "unexpected_platform";
#elif UNITY_IPHONE
      private string adUnitId = "unexpected_platform";
#else
      private string adUnitId = "unexpected_platform";
#endif

    public void Init()
    {
        EnableAdMob();
    }

    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            adUnitId = KeyManager.Instance.GetPlugInKey("AdMob", "adUnitId_interstitial", string.Empty);
#if UNITY_ANDROID || UNITY_IOS
            Invoke("RequestInterstitial", 5);
#endif
        }
    }

    void OnDisable()
    {
        DestroyInterstitial();
    }

    void RequestInterstitial()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            DestroyInterstitial();
            isAdLoaded = false;

            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += HandleInterstitialLoaded;
            interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            interstitial.OnAdClosed += HandleInterstitialClosed;
            interstitial.LoadAd(CreateAdRequest());
        }
    }

    void DestroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.OnAdLoaded -= HandleInterstitialLoaded;
            interstitial.OnAdFailedToLoad -= HandleInterstitialFailedToLoad;
            interstitial.OnAdClosed -= HandleInterstitialClosed;
            interstitial.Destroy();
            interstitial = null;
        }
    }

    private AdRequest CreateAdRequest()
    {
        Gender selectedGender = Gender.Male;
        bool isChildDirected = false;// default is false
        if (Singleton<FacebookManager>.Instance != null && Singleton<FacebookManager>.Instance.MeGender.Contains("female"))
            selectedGender = Gender.Female;

        return new AdRequest.Builder().SetGender(selectedGender).TagForChildDirectedTreatment(isChildDirected).Build();
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        isAdLoaded = true;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isAdLoaded = false;
        // Tried again a minute later.
        Invoke("RequestInterstitial", 60);
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        isAdLoaded = false;
        Invoke("RequestInterstitial", 10);
    }

    /// <summary>
    /// Whether the level just completed shows the ad: ads are served to this player
    /// (AdMobController), the level is at least MinLevelForInterstitial, and it falls on the
    /// frequency, e.g. levels 12, 15, 18 with the defaults.
    /// </summary>
    public bool isShowInterstitialInLevel()
    {
        return Singleton<AdMobController>.Instance.CheckIfAdsToBeServed()
            && UserProfile.CurrentLevel >= MinLevelForInterstitial
            && UserProfile.CurrentLevel % InterstitialLevelFrequency == 0;
    }

    public bool IsAdAvailable()
    {
        return Constants.isAdMobAdsEnable && interstitial != null && isAdLoaded && interstitial.IsLoaded();
    }

    public void ShowInterstitial()
    {
        if (IsAdAvailable())
        {
            interstitial.Show();
        }
    }
}
