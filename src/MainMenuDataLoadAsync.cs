using System.Collections;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The start-up loader, on the scene's "Cameras" object. It keeps the loading screen up while the
/// player's data loads, counts the launch, shows the main menu, runs the licence check, and then
/// settles the player's age: from the saved answer, or through the age popup, which calls
/// UserAgeFetched. With the age known the online services start.
/// </summary>
public class MainMenuDataLoadAsync : MonoBehaviour
{
    IEnumerator Start()
    {
        float loadStartTime = Time.realtimeSinceStartup;
        MainScene.isGameLoaded = false;
        MainScene.dataLoadProgress = 0f;

        InputController.Instance.DisableInput();
        GameUIController.Instance.ShowLoadingScreen();
        GameUIController.Instance.loadingScreen.GetComponent<Loading>().FadeInLoadScreen(false);

        // UserProfile reads the player's files in Awake and fills its lists in DataLoader; the
        // user type is set at the end of that loading.
        while (UserProfile.instance == null || UserProfile.instance.currentUserType == UserProfile.UserType.NotDefined)
        {
            MainScene.dataLoadProgress = Mathf.Min(MainScene.dataLoadProgress + Time.deltaTime, 0.9f);
            yield return null;
        }
        MainScene.dataLoadProgress = 1f;
        UserProfile.instance.GameLoadingTime = Time.realtimeSinceStartup - loadStartTime;

        PlayerPrefs.SetInt("GameLaunchCount", PlayerPrefs.GetInt("GameLaunchCount", 0) + 1);
        PlayerPrefs.Save();

        MainScene.isGameLoaded = true;
        StackManager.Instance.SpawnUIScreen("MainMenu");
        GameUIController.Instance.HideLoadingScreen();
        InputController.Instance.EnableInput();

        Singleton<DataBaseManager>.Instance.CheckAppSecurityStatus();

        if (PlayerPrefs.HasKey("userage"))
        {
            UserAgeFetched(PlayerPrefs.GetInt("userage") > 13);
        }
        else if (Constants.isFamilyApp)
        {
            StackManager.Instance.SpawnUIScreen("EnterAge", false, true);
        }
        else
        {
            UserAgeFetched(Constants.isAgeAbove13);
        }
    }

    /// <summary>
    /// Continues the start once the player's age is known: players of 13 or under get no server
    /// sync; ads are set up for the age; the server identity and the session check follow.
    /// </summary>
    public void UserAgeFetched(bool isAgeAbove13)
    {
        Constants.isAgeAbove13 = isAgeAbove13;
        if (!isAgeAbove13)
            Constants.AWSSync = false;

        Singleton<AdMobController>.Instance.Init();

        DataBaseManager dataBaseManager = Singleton<DataBaseManager>.Instance;
        dataBaseManager.FetchUserCognitoId(status =>
        {
            if (status == DataBaseManager.RequestStatus.Success)
                dataBaseManager.CallOnSessionUpdate();
        });
    }
}
