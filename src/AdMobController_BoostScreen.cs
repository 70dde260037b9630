using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class AdMobController_BoostScreen : Singleton<AdMobController_BoostScreen>
{
    private RewardBasedVideoAd rewardBasedVideo;

    private bool PauseCalled;
    private bool isAdClicked, isWatchSuccessfully, isWatchfailed,isVideoDownload;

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
            adUnitId = KeyManager.Instance.GetPlugInKey("AdMob", "adUnitId_boost", string.Empty);
#if UNITY_ANDROID || UNITY_IOS
            //At any point of time
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            

            Invoke("RequestVideo",5);//Start Watching Video for first time.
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


    private AdRequest CreateAdRequest()
    {
        Gender selectedGender = Gender.Male;
        bool isChildDirected = false;// default is false
        if (Singleton<FacebookManager>.Instance != null && Singleton<FacebookManager>.Instance.MeGender.Contains("female"))
            selectedGender = Gender.Female;

        return new AdRequest.Builder().SetGender(selectedGender).TagForChildDirectedTreatment(isChildDirected).Build();
    }

    public bool IsAdAvailable()
    {
        return (rewardBasedVideo != null && rewardBasedVideo.IsLoaded());
    }

    public bool ShowRewardedVideo()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            isAdClicked = true;
            rewardBasedVideo.Show();
            return true;
        }
        return false;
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

    void SuccessfullyAdDisplay()
    {
        if (isWatchSuccessfully)
        {
            Singleton<AdMobController>.Instance.AdsSuccessfullyCallback();
        }
        else if (isWatchfailed)
        {
            Singleton<AdMobController>.Instance.AdsfailedCallback();
        }

        isAdClicked = false;
        isVideoDownload = false;
        isWatchfailed = false;
        CancelInvoke("CheckVideoFailed");
        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10);
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused && isAdClicked)
        {
            Invoke("SuccessfullyAdDisplay", 0f);

        }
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
}
