/*
 * Decides when to start a time-limited in-app offer for players flagged by the
 * NotEnoughConditionTriggerd preference, and keeps all of its progress in PlayerPrefs so it
 * survives restarts. Start waits 0.5 s, then CalculateSession(true) counts a session and schedules
 * CheckOffers 0.2 s later. Focus gains count further sessions, and focus loss stores the timestamp
 * those counts compare against. CheckOffers classifies the player with CheckForUserType, ends an
 * expired offer or reports a running one through InAppOfferStatus, and calls StartOffer once the
 * session and retry thresholds for the player's type are met. StartOffer only writes the start
 * time, which IsOfferActive later reads back.
 */
using UnityEngine;
using System;
public class InAppoffersManager : Singleton<InAppoffersManager>
{
    [HideInInspector]
    public bool SessionStarted;
    [HideInInspector]
    public int SessionCount;
    [HideInInspector]
    public long lastsessionTimestamp;
    [HideInInspector]
    public string UserType = "none";
    [Header("Paying user")]
    public int payingSessionCountToCheck = 7;
    public int payingRetryCountToCheck = 5;
    [Header("NonPaying user")]
    public int NonpayingSessionCountToCheck = 5;
    public int NonpayingRetryCountToCheck = 5;
    /// <summary>
    /// Seconds that must pass after the stored LastSessionTimeStamp for a return to count as a new
    /// session.
    /// </summary>
    public int sessionTimeOut = 120;
    /// <summary>
    /// Offer lifetime in seconds, measured from payingOfferStartTime or nonPayingOfferStartTime;
    /// 172800 seconds is 48 hours.
    /// </summary>
    public int offerTimeout = 172800;
    [HideInInspector]
    public bool doOpenRescueScreen;
    /// <summary>
    /// Holds the result of the last IsOfferActive call, as one of the OFFER_FINISHED_* codes.
    /// </summary>
    [HideInInspector]
    public int currentRunningOffer;
    /// <summary>
    /// These codes are the values stored under offerFinishedFor, and IsOfferActive also returns
    /// them to name the offer that is still running; 0 means none.
    /// </summary>
    private const int OFFER_FINISHED_FOR_NONE = 0;
    private const int OFFER_FINISHED_FOR_NONPAYING = 1;
    private const int OFFER_FINISHED_FOR_PAYING = 2;
    /// <summary>
    /// Until the delayed launch count runs, a focus gain is handled as the launch itself, and that
    /// path also schedules CheckOffers.
    /// </summary>
    private bool isApplaunchDone;

    /// <summary>
    /// Raised with true while an offer is running and with false when it ends; the int is one of
    /// the OFFER_FINISHED_* codes.
    /// </summary>
    public static event Action<bool , int> InAppOfferStatus;
    public void Awake()
    {
        doOpenRescueScreen = false;
    }
    void Start()
    {
        Invoke("CallCalculateSession", 0.5f);
    }
    void CallCalculateSession()
    {
        CalculateSession(true);
        isApplaunchDone = true;
    }
    /// <summary>
    /// With no offer running, the type follows the purchase count: 0 purchases give nonpaying,
    /// exactly 1 gives paying, and 2 or more give none, which CheckOffers skips. With an offer
    /// running, the type follows that offer.
    /// </summary>
    public void CheckForUserType()
    {
        int totalInappCount = UserProfile.GetTotalInAppCount();
        int offerRunning = IsOfferActive();
        if (offerRunning == OFFER_FINISHED_FOR_NONE)
        {
            if (totalInappCount > 0)
            {
                if (totalInappCount < 2)
                    UserType = "paying";
                else
                  UserType = "none";
            }
            else
              UserType = "nonpaying";
        }
        else
        {
            if (offerRunning == OFFER_FINISHED_FOR_NONPAYING)
                UserType = "nonpaying";
            else if (offerRunning == OFFER_FINISHED_FOR_PAYING)
                UserType = "paying";
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isApplaunchDone)
            {
                
                CalculateSession();
            }
            else
            {
                CalculateSession(true);
            }
        }
        else
        {
            // This is the only place the timestamp is written, so CalculateSession measures each
            // return against the last focus loss.
            PlayerPrefs.SetString("LastSessionTimeStamp", GetCurrentTimeStamp().ToString());
        }

    }

    
    /// <summary>
    /// Stores offerFinishedFor for the current type, which stops CalculateSession, CheckOffers and
    /// IsOfferActive from treating any offer as pending, and then tells listeners through the
    /// event.
    /// </summary>
    public void OnOfferinappDone()
    {
        if (UserType == "paying")
        {
            PlayerPrefs.SetInt("offerFinishedFor", OFFER_FINISHED_FOR_PAYING);
        }
        else
        {
            PlayerPrefs.SetInt("offerFinishedFor", OFFER_FINISHED_FOR_NONPAYING);
        }
        if (InAppOfferStatus != null)
        {
            InAppOfferStatus(false, OFFER_FINISHED_FOR_PAYING);
        }
    }
    public long GetCurrentTimeStamp()
    {
        // Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
        long CurTimeStamp = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        return CurTimeStamp;
    }

    /// <summary>
    /// Once offerFinishedFor is set, nothing counts as active. The paying start time is checked
    /// first, and because of the else-if, a paying start time that is set but expired hides any
    /// nonpaying one. Example: a start of 1000 and a current time of 100000 give an elapsed time of
    /// 99000, which is below 172800, so the offer is active. A start time that fails to parse
    /// leaves TimeStamp at 0, so the elapsed time is huge and the offer counts as expired.
    /// </summary>
    public int IsOfferActive()
    {
        if (PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
        {
            long CurTimeStamp = GetCurrentTimeStamp();
            long TimeStamp;
            if (PlayerPrefs.GetString("payingOfferStartTime","0") != "0")
            {
                long.TryParse(PlayerPrefs.GetString("payingOfferStartTime", "0"), out TimeStamp);
                if ((CurTimeStamp - TimeStamp) < offerTimeout)
                {
                    currentRunningOffer = OFFER_FINISHED_FOR_PAYING;
                    return OFFER_FINISHED_FOR_PAYING;;
                }
            }
            else if (PlayerPrefs.GetString("nonPayingOfferStartTime", "0") != "0")
            {
                long.TryParse(PlayerPrefs.GetString("nonPayingOfferStartTime", "0"), out TimeStamp);
                if ((CurTimeStamp - TimeStamp) < offerTimeout)
                {
                    currentRunningOffer = OFFER_FINISHED_FOR_NONPAYING;
                    return OFFER_FINISHED_FOR_NONPAYING;
                }
            }
        }
        currentRunningOffer = OFFER_FINISHED_FOR_NONE;
        return     OFFER_FINISHED_FOR_NONE;
       
    }

    /// <summary>
    /// Counts sessions only for flagged players whose offer has not finished. Example with
    /// sessionTimeOut 120: a focus loss at 1000 and a return at 1100 give a gap of 100, so no
    /// session is added; a return at 1200 gives 200, so the count rises. With no stored timestamp,
    /// the default of 0 makes the gap huge, so that session is counted.
    /// </summary>
    void CalculateSession(bool FromAppLaunch = false)
    {
        bool IsGamePlay = false; // just to make code accessible.
        if (IsGamePlay == false && PlayerPrefs.GetInt("NotEnoughConditionTriggerd", 0) == 1 && PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
        {
            long LstTimeStamp = 0;
            long.TryParse(PlayerPrefs.GetString("LastSessionTimeStamp", ("0")), out LstTimeStamp);
            SessionCount = PlayerPrefs.GetInt("sessionCountForInappOffer", 0);
            long CurTimeStamp = GetCurrentTimeStamp();
            long diff = CurTimeStamp - LstTimeStamp;
            if (diff > sessionTimeOut)
            {
                SessionCount++;
            }
            PlayerPrefs.SetInt("sessionCountForInappOffer", SessionCount);
            if (FromAppLaunch)
            {
                // Only the launch path schedules the offer check; focus gains after launch update
                // the count without checking offers.
                Invoke("CheckOffers", 0.2f);
            }
        }
    }
    public void CheckOffers()
    {
        // The whole check is skipped while GamePlayUI.withCreator is true.
        if(!GamePlayUI.withCreator)
        {
           
            bool IsGamePlay = false; // just to make code accessible.
            if (IsGamePlay == false && PlayerPrefs.GetInt("NotEnoughConditionTriggerd", 0) == 1 && PlayerPrefs.GetInt("offerFinishedFor", 0) == OFFER_FINISHED_FOR_NONE)
            {
                // UserType must be refreshed here because every branch below compares against it.
                CheckForUserType();
                if (UserType != "none")
                {
                    long CurTimeStamp = GetCurrentTimeStamp();
                    bool ConditionToCheck = true;
                    if (PlayerPrefs.GetInt("offerFinishedFor", 0) > 0)
                    {
                        if (PlayerPrefs.GetInt("offerFinishedFor", 0) == OFFER_FINISHED_FOR_PAYING)
                            ConditionToCheck = false;
                    }
                    else
                    {
                        // A stored start time for this type means an offer was already started.
                        // Past offerTimeout, the offer is ended and reported with false. Otherwise
                        // it is reported as running and ConditionToCheck stays true, so StartOffer
                        // may run again but keeps the stored start time.
                        if ((UserType == "paying" && PlayerPrefs.GetString("payingOfferStartTime", "0") != "0") || (UserType == ("nonpaying") && PlayerPrefs.GetString("nonPayingOfferStartTime", "0") != "0"))
                        {
                            CurTimeStamp = GetCurrentTimeStamp();
                            if (UserType == ("paying"))
                            {
                                long offerstartTime = 0;
                                long.TryParse(PlayerPrefs.GetString("payingOfferStartTime", "0"), out offerstartTime);
                                if ((CurTimeStamp - offerstartTime) > offerTimeout)
                                {
                                    PlayerPrefs.SetInt("offerFinishedFor", OFFER_FINISHED_FOR_PAYING);
                                    if (InAppOfferStatus != null)
                                    {
                                        InAppOfferStatus(false, OFFER_FINISHED_FOR_PAYING);
                                    }
                                    ConditionToCheck = false;
                                }
                                else
                                {
                                    if (InAppOfferStatus != null)
                                    {
                                        InAppOfferStatus(true, OFFER_FINISHED_FOR_PAYING);
                                    }
                                }
                            }
                            else if (UserType == ("nonpaying"))
                            {
                                long offerstartTime = 0;
                                long.TryParse(PlayerPrefs.GetString("nonPayingOfferStartTime", "0"), out offerstartTime);
                                if ((CurTimeStamp - offerstartTime) > offerTimeout)
                                {
                                    PlayerPrefs.SetInt("offerFinishedFor", OFFER_FINISHED_FOR_NONPAYING);
                                    if (InAppOfferStatus != null)
                                    {
                                        InAppOfferStatus(false, OFFER_FINISHED_FOR_NONPAYING);
                                    }
                                    ConditionToCheck = false;
                                }
                                else
                                {
                                    if (InAppOfferStatus != null)
                                    {
                                        InAppOfferStatus(true, OFFER_FINISHED_FOR_NONPAYING);
                                    }
                                }
                            }
                        }
                    }
                    if (ConditionToCheck)
                    {
                        // The retry count of the last unlocked level serves as the failure measure
                        // for both thresholds.
                        int levelFailedByUser = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty).TotalLevelRetry;
                        SessionCount = PlayerPrefs.GetInt("sessionCountForInappOffer", 0);
                        // Example with the inspector defaults: a paying player needs at least 7
                        // sessions and 5 retries, and a nonpaying player needs 5 and 5. A paying
                        // player with 6 sessions and 9 retries gets no offer.
                        if ((UserType == ("paying") && SessionCount >= payingSessionCountToCheck && levelFailedByUser >= payingRetryCountToCheck) || (UserType == ("nonpaying") && SessionCount >= NonpayingSessionCountToCheck && levelFailedByUser >= NonpayingRetryCountToCheck))
                        {
                            StartOffer();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes a start time only when none is stored, so repeated calls keep the first start; any
    /// UserType other than paying goes to the nonpaying key.
    /// </summary>
    void StartOffer()
    {
        long CurTimeStamp = GetCurrentTimeStamp();
        if (UserType == ("paying"))
        {
            if (PlayerPrefs.GetString("payingOfferStartTime", "0") == ("0"))
            {
                PlayerPrefs.SetString("payingOfferStartTime", CurTimeStamp.ToString());
            }
        }
        else if (PlayerPrefs.GetString("nonPayingOfferStartTime", "0") == ("0"))
        {
            PlayerPrefs.SetString("nonPayingOfferStartTime", CurTimeStamp.ToString());
        }
    }
}
