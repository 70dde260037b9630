/*
 * Decides at startup, after a half-second wait, whether the startup offer applies. It opens the
 * StartupScreen window through StackManager when asked and counts each showing in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class StartupOfferController : Singleton <StartupOfferController>
{
	[HideInInspector]
	public bool isStartupOfferAvailable;

	[HideInInspector]
	public bool doShowOnShopScreen;
	[HideInInspector]
	public bool doShowOnEpisodeScreen;

	[HideInInspector]
	public bool doShowPopup;

    List<int> lstOfferLevels = new List<int>();

	IEnumerator Start()
	{
		yield return new WaitForSeconds (0.5f);
		CheckforStartupOffer ();
	}

	public void CheckforStartupOffer()
	{
        if (UserProfile.GetTotalInAppCount() == 0)
        {
            // Applies only to players with no purchases whose last unlocked level is 11–60 or
            // above 80; level 70 gets no offer. The show flags are only set here, not cleared,
            // when the offer lapses.
            if ((UserProfile.LastUnlokedLevel <= 60 && UserProfile.LastUnlokedLevel > 10) || UserProfile.LastUnlokedLevel > 80) // Offer should be visible after 80
            {
                isStartupOfferAvailable = true;
                doShowOnShopScreen = true;
                doShowOnEpisodeScreen = true;
            }
            else
            {
                isStartupOfferAvailable = false;
            }
        }
        else
        {
            isStartupOfferAvailable = false;
        }
	}

    public void ShowStartupOffer(bool isFromEpisode = false)
	{
        // Each call clears the flag for the place the offer was shown from, adds one to
        // StartupOfferShowCount and spawns the screen a frame later.
        InputController.Instance.DisableInputForDelay(1.0f); 
        StartCoroutine(SpawnUIScreenWithDelay(isFromEpisode));
    }

    private IEnumerator SpawnUIScreenWithDelay(bool isFromEpisode)
    {
        yield return new WaitForSeconds(0f);
        if (isFromEpisode)
        {
            doShowOnEpisodeScreen = false;
        }
        else
        {
            doShowOnShopScreen = false;
        }
        UpdateOfferShowCount();
        StackManager.Instance.SpawnUIScreen("StartupScreen", false, true);
    }

    void UpdateOfferShowCount()
    {
        int OfferShowCount = PlayerPrefs.GetInt("StartupOfferShowCount", 0);
        OfferShowCount = OfferShowCount + 1;

        PlayerPrefs.SetInt("StartupOfferShowCount", OfferShowCount);
    }

    public int GetOfferShowCount()
    {
       return PlayerPrefs.GetInt("StartupOfferShowCount", 0);
    }
}
