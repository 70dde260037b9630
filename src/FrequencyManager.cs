/*
 * Runs launch-time prompts once the main menu has initialised. While online, each launch
 * increments an "appLaunchCount" in PlayerPrefs, and on every even count a Facebook login popup is
 * offered one second later. Ten seconds after that, and again after each invite screen,
 * isInviteDialog is armed. The next resume from pause then tries to open the invite-friends
 * screen.
 */
using UnityEngine;
using DG.Tweening;
using LannoLin;


public class FrequencyManager : Singleton<FrequencyManager>
{

    bool isFacebookAppLunch;
    bool isInviteDialog;

    private void OnEnable()
    {
        // The handler removes itself after its first call, so it runs at most once per enable.
        MainScene.OnMainMenuInitiazed += MainScene_OnMainMenuInitiazed;
    }

    private void OnDisable()
    {
        MainScene.OnMainMenuInitiazed -= MainScene_OnMainMenuInitiazed;
    }

    private void MainScene_OnMainMenuInitiazed()
    {
        if (!GamePlayUI.withCreator)
        {
            ShowAdOnAppLaunch();
        }
        MainScene.OnMainMenuInitiazed -= MainScene_OnMainMenuInitiazed;
    }

    public void ShowAdOnAppLaunch()
    {
        // The flag limits counting to once per lifetime of this object, even if called again
        // later.
        if (isFacebookAppLunch == false && UserProfile.instance.isInternetAvailable())
        {
            isFacebookAppLunch = true;
            int appLaunchCount = PlayerPrefs.GetInt("appLaunchCount", 0);
            appLaunchCount++;
            PlayerPrefs.SetInt("appLaunchCount", appLaunchCount);

            Invoke("CheckLaunchCount", 1);
            InviteEnable();
        }
    }

    void CheckLaunchCount()
    {
        int appLaunchCount = PlayerPrefs.GetInt("appLaunchCount", 0);

        // For example, a count going from 3 to 4 gives 4 % 2 == 0, so the popup is offered. A
        // count of 5 is skipped.
        if (appLaunchCount % 2 == 0)
        {
            if (Constants.isFacebookAvaiable == true)
            {
                PlayerPrefs.SetInt("isAppLunchFacebook", 1);
                ShowFacebookPopup();
            }
        }
    }

    public void ShowFacebookPopup()
    {
        // The popup is spawned only if the top screen on the stack is named "MainMenu" and the
        // user is not logged in.
        if (Constants.isAgeAbove13 && UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized && !FacebookManager.Instance.isUserLoggedIn() && LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("MainMenu"))
        {
            LannoLin.Controllers.StackManager.Instance.PeekScreen().GetComponent<MainScene>().SpawnFacebookPopup();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (isInviteDialog)
            {
                Invoke("LoadInviteFriends", 0.5f);
            }
        }
    }

    void LoadInviteFriends()
    {
        if (Constants.isAgeAbove13 && UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized && FacebookManager.Instance.isInviteFriendAvaiable && FacebookManager.Instance.isUserLoggedIn() && FacebookManager.Instance.lstInvitableFriendsData.Count > 0)
        {
            if (LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("MainMenu") || LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("EpisodeScreen"))
            {
                // Returns while an episode or level unlock is in progress and leaves
                // isInviteDialog set, so the next resume tries again.
                if(EpisodeScreenManager.instance != null && (EpisodeScreenManager.instance.EpisodeData._unlockEpisode || EpisodeScreenManager.instance.EpisodeData._unlockLevel))
                    return;
            
                LannoLin.Controllers.StackManager.Instance.SpawnUIScreen("Facebook-InviteFriends", false, true);
                // Disarms the prompt and starts a new 10-second timer before it can appear again.
                isInviteDialog = false;
                InviteEnable();
            }
        }
    }

    public void InviteEnable()
    {
        // Invoke looks up EnableInvite by its string name, so renaming it stops the invite prompt
        // without any error.
        Invoke("EnableInvite", 10);
    }


    public void EnableInvite()
    {
        isInviteDialog = true;
    }

}
