using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdMobController : Singleton<AdMobController>
{
    private RewardBasedVideoAd rewardBasedVideo;

    [HideInInspector]
    public bool IsAdvertEnabledFromServer;

    public enum AdPlacement
    {
        Rescue = 1,
        LifeScreen = 2,
        BoostScreen = 3,
        Other = 4
    }

    public enum AdType
    {
        Banner = 1,
        Video = 2
    }

    private AdPlacement lastAdPlacement;

    private int powerAdShownCount;
    private int lifeAdShownCount;
    private int rescueAdShownCount;

    private bool PauseCalled;
    private bool isAdClicked, isWatchSuccessfully, isWatchfailed, isVideoDownload;

#if UNITY_ANDROID
    private string adUnitId = "unexpected_platform";
#elif UNITY_IPHONE
      private string adUnitId = "unexpected_platform";
#else
      private string adUnitId = "unexpected_platform";
#endif

    private int MaxLifeAdsInSession = 3;
    private int MaxBoostAdsInSession = 3;
    private int MaxRescueAdsInSession = 4;

    private int MinLastUnlockedLevel = 12; //Greater than
    private int MaxCoinsCount = 25;

    private int MinSessionCount = 4; //4th session

    public static event Action OnAdVideoCompleted;
    public static event Action OnAdVideoFailed;

    // Use this for initialization
    void Start()
    {
        IsAdvertEnabledFromServer = true;

        MinLastUnlockedLevel = PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel);
        MaxCoinsCount = PlayerPrefs.GetInt("AdCoinsCount", MaxCoinsCount);
        MinSessionCount = PlayerPrefs.GetInt("AdSessionCount", MinSessionCount);
    }

    void OnEnable()
    {
    }

    public void Init()
    {
        Constants.isAdMobAdsEnable = true;

        if (GamePlayUI.withCreator || !Constants.isAgeAbove13)
            Constants.isAdMobAdsEnable = false;

        if (Constants.isAdMobAdsEnable == true)
        {
            EnableAdMob();
            Singleton<AdMobController_BoostScreen>.Instance.Init();
            Singleton<AdMobController_Interstitial>.Instance.Init();
        }
    }

    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            adUnitId = KeyManager.Instance.GetPlugInKey("AdMob", "adUnitId_video", string.Empty);
            Debug.Log(" AdMob :: Admob key ::" + adUnitId);

#if UNITY_ANDROID || UNITY_IOS || UNITY_EDITOR
            //At any point of time
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            Invoke("RequestVideo", 5);//Start Watching Video for first time.
#endif
        }
    }

    void OnDisable()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        }
    }

    public void UpdateAdsCount()
    {
        MaxBoostAdsInSession = PlayerPrefs.GetInt("Boost_Video_Count", 3);
        MaxLifeAdsInSession = PlayerPrefs.GetInt("Life_Video_Count", 5);
        MaxRescueAdsInSession = PlayerPrefs.GetInt("Rescue_Video_Count", 0);
    }

    public void ResetAdsSessionCount()
    {
        lifeAdShownCount = 0;
        powerAdShownCount = 0;
        rescueAdShownCount = 0;
    }

    public void UpdateAdSessionCount(int updatedCount)
    {
        MinSessionCount = updatedCount;
        PlayerPrefs.SetInt("AdSessionCount", updatedCount);
    }

    public void UpdateAdLastUnlockedLevel(int updatedCount)
    {
        MinLastUnlockedLevel = updatedCount;
        PlayerPrefs.SetInt("AdLastUnlockedLevel", updatedCount);
    }

    public void UpdateAdCoinsCount(int updatedCount)
    {
        MaxCoinsCount = updatedCount;
        PlayerPrefs.SetInt("AdCoinsCount", updatedCount);
    }

    public bool CheckIfAdsToBeServed()
    {
        bool ifAdsServed = false;

        if (Constants.isAdMobAdsEnable && UserProfile.LastUnlokedLevel > PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel))
        {
            ifAdsServed = true;
        }
        return ifAdsServed;
    }

    public bool IsAdAvailable(AdPlacement adFrom, AdType type = AdType.Video)
    {
        bool boolWatchAvailable = false;

        if (Constants.isAdMobAdsEnable && UserProfile.instance.isInternetAvailable() && CheckIfAdsToBeServed() && type == AdType.Video)
        {
            if (adFrom == AdPlacement.BoostScreen)
            {
                if (powerAdShownCount < MaxBoostAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    boolWatchAvailable = Singleton<AdMobController_BoostScreen>.Instance.IsAdAvailable();
                }
            }
            else if (adFrom == AdPlacement.Rescue)
            {
                if (rescueAdShownCount < MaxRescueAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                    {
                        boolWatchAvailable = true;
                    }
                }
            }
            else if (adFrom == AdPlacement.LifeScreen)
            {
                if (lifeAdShownCount < MaxLifeAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                    {
                        boolWatchAvailable = true;
                    }
                }
            }
        }
        return boolWatchAvailable;
    }

    private void UpdateAdShownCount()
    {
        if (UserProfile.GetTotalInAppCount() > 0)
        {
            if (lastAdPlacement == AdPlacement.LifeScreen)
            {
                lifeAdShownCount++;
            }
            else if (lastAdPlacement == AdPlacement.Rescue)
            {
                rescueAdShownCount++;
            }
            else if (lastAdPlacement == AdPlacement.BoostScreen)
            {
                powerAdShownCount++;
            }
        }


        int totalAdsShown = PlayerPrefs.GetInt("TotalAdsShown", 0);
        totalAdsShown++;
        PlayerPrefs.SetInt("TotalAdsShown", totalAdsShown);


        switch (totalAdsShown)
        {
            case 1:
            case 5:
            case 15:
                Singleton<FacebookManager>.Instance.LogAchievedVideoEvent(totalAdsShown.ToString());
                break;
        }

        PlayerPrefs.SetInt("WatchVideoSession", Singleton<SessionManager>.Instance.SessionCount);
    }

    public int GetTotalAdsShown()
    {
        return PlayerPrefs.GetInt("TotalAdsShown", 0);
    }

    public float GetAvgAdsPerSession()
    {
        return (float)GetTotalAdsShown() / (float)Singleton<SessionManager>.Instance.SessionCount;
    }


    /// <summary>
    /// This function will show the rewarded video.
    /// </summary>

    public bool ShowRewardedVideo(AdPlacement placement = AdPlacement.Other)
    {
        lastAdPlacement = placement;


        if (Constants.isAdMobAdsEnable == true)
        {
            if (lastAdPlacement == AdPlacement.LifeScreen || lastAdPlacement == AdPlacement.Rescue)
            {
                if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                {
                    isAdClicked = true;
                    rewardBasedVideo.Show();
                    return true;
                }
                else
                {
                    //If Ads not loaded.
                    //Will auto load on Reward CallBack
                }
            }
            else if (lastAdPlacement == AdPlacement.BoostScreen)
            {
                Singleton<AdMobController_BoostScreen>.Instance.ShowRewardedVideo();
            }
        }
        return false;
    }

    void RequestVideo()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            isVideoDownload = false;
            isWatchfailed = false;
            isWatchSuccessfully = false;
            if (IsInvoking("CheckVideoFailed"))
            {
                CancelInvoke("CheckVideoFailed");
            }
            Invoke("CheckVideoFailed", 60);

            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }
    }

    void CheckVideoFailed()
    {
        CancelInvoke("CheckVideoFailed");
        if (isWatchfailed)
        {
            isWatchfailed = false;
            Invoke("RequestVideo", 60);
        }
        else if (!isVideoDownload)
        {
            Invoke("CheckVideoFailed", 60);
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


    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (isAdClicked)
        {
            isWatchSuccessfully = true;
        }
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if (isAdClicked)
        {
            isWatchfailed = true;
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        isVideoDownload = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isWatchfailed = true;
    }
    void SuccessfullyAdDisplay()
    {
        if (isWatchSuccessfully)
        {
            AdsSuccessfullyCallback();
        }
        else if (isWatchfailed)
        {
            AdsfailedCallback();
        }

        isAdClicked = false;
        isVideoDownload = false;
        isWatchfailed = false;
        CancelInvoke("CheckVideoFailed");
        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10);
    }


    public void AdsSuccessfullyCallback()
    {
        UpdateAdShownCount();
        if (OnAdVideoCompleted != null) OnAdVideoCompleted();
    }

    public void AdsfailedCallback()
    {
        if (OnAdVideoFailed != null) OnAdVideoFailed();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused && isAdClicked)
        {
            Invoke("SuccessfullyAdDisplay", 0.5f);
        }
    }
}
