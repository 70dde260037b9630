using GameAnalyticsSDK;

public class GameAnalyticsController : Singleton<GameAnalyticsController>
{
    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
    }
    void Init()
    {
        Constants.isGameAnalyticsEnable = true;

        if (GamePlayUI.withCreator)
        {
            Constants.isGameAnalyticsEnable = false;
        }

        if (Constants.isGameAnalyticsEnable)
        {
            EnableGameAnalytics();
        }
    }

    void EnableGameAnalytics()
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN		
		if(Constants.isGameAnalyticsEnable)
		{
		    GameAnalytics.SettingsGA.InfoLogEditor = false;
	        GameAnalytics.SettingsGA.InfoLogBuild = false;
	        GameAnalytics.SettingsGA.SubmitErrors = true;
		}
		else
		{
			 GameAnalytics.SettingsGA.SubmitErrors = false;
		}
#endif
    }

    void Start()
    {

    }

    #region "User data"

    public void SetUserID(string UserId)
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN
        if (Constants.isGameAnalyticsEnable)
        {
			GameAnalytics.SetCustomId(UserId);
        }
#endif
    }

    public void SetUserFBID(string UserId)
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN
        if (Constants.isGameAnalyticsEnable)
        {
            GameAnalytics.SetFacebookId(UserId);
        }
#endif
    }

    #endregion

    #region "Ads data"


    #endregion

    #region "InAPP purchase"

    public void InAppTracking(string itemType, string itemId, string cardType, string basePrice, string receipt = null, string signature = null)
    {
        if (Constants.isGameAnalyticsEnable)
        {
        }
    }

    #endregion


    #region "Event tracking"
    // No Need TO implement in This project
    public void UserProgressDetails(GAProgressionStatus status, int levelNo, int score)
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN
		
		if(Constants.isGameAnalyticsEnable)
		{
		}
#endif
    }

    // No Need TO implement in This project
    public void UserResourceDetails(GAResourceFlowType flowtype, string resourceCurrency, int currency, string resourceType, string resourceId)
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN
		
		if(Constants.isGameAnalyticsEnable)
		{
		}
#endif
    }
    #endregion

    #region "Custom Dimension tracking"
    public void UserCustomDimension(int id, string value)
    {
#if !UNTIY_EDITOR && !UNITY_STANDALONE_WIN
		
		if(Constants.isGameAnalyticsEnable)
		{
	        if (id == 1)
	        {
	            GameAnalytics.SetCustomDimension01(value);
	        }
	        else if (id == 2)
	        {
	            GameAnalytics.SetCustomDimension02(value);
	        }
	        else if (id == 3)
	        {
	            GameAnalytics.SetCustomDimension03(value);
	        }
		}
#endif
    }
    #endregion
}
