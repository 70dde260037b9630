/*
 * InitTournament restores the saved tournament from PlayerPrefs and then either asks the server
 * for an entry (CheckTournamentEntry) or checks the tournament already joined
 * (CheckForTournamentTime). Both replies set the timer's remaining seconds, put the player's own
 * row into lstTournamentPlayersDetails and fetch the slot's list. While the tournament runs, each
 * score gain posts the new total. When the timer stops, CallAfterTimerStop marks the tournament
 * completed, and the next list fetch works out the rank and raises Win or Close. A successful
 * claim, or any failed server check, clears everything through ResetTournamentData. Screens follow
 * the static events and the doShow flags.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Facebook.MiniJSON;

/// <summary>
/// The blast tournament, a copy of StarTournamentController: players are put in slots by the
/// tournament server, score by the blasts they make in levels, and the top ten of a slot win a
/// reward when the tournament's time is over. TournamentTimerController counts its time down. The
/// server's address is the "TournamentApiUrl" setting; without it no tournament is offered.
/// </summary>
public class TournamentController : Singleton<TournamentController>
{

    /// <summary>
    /// Raised through OnTournamentScreenStatus; the matching doShow flag is set just before, so a
    /// screen opened later can still read it.
    /// </summary>
    public enum TournamentScreen
    {
        Start,
        Close,
        Win
    }

    /// <summary>
    /// The five events are raised only when a handler is attached; OnTournamentDataFetched carries
    /// true when a tournament is running and false when it stops or is reset.
    /// </summary>
    public static event Action<TournamentScreen> OnTournamentScreenStatus;
    public static event Action<bool> OnTournamentDataFetched;
    public static event Action OnTournamentUserListFetched;
    public static event Action OnTournamentScoreUpdate;
    public static event Action OnTournamentRankUpdate;

    /// <summary>
    /// 0 means no tournament is joined; this value and the fields below are mirrored in PlayerPrefs
    /// under their own names, so they survive a restart.
    /// </summary>
    [HideInInspector]
    public int TournamentId = 0;
    [HideInInspector]
    public int TournamentSlotId = 0;
    [HideInInspector]
    public string TournamentStartTime = string.Empty;
    [HideInInspector]
    public int TournamentRewardClaimStatus = 0;
    [HideInInspector]
    public int TournamentTotalScore = 0;
    [HideInInspector]
    public bool isTournamentCompleted = false;
    
	[HideInInspector]
	public bool doShowRewardScreen = false;
	[HideInInspector]
	public bool doShowStartScreen = false;
    [HideInInspector]
    public bool doShowCloseScreen = false;

    /// <summary>
    /// -1 until a finished tournament's list has been ranked; ResetTournamentData sets it back to
    /// -1.
    /// </summary>
    [HideInInspector]
    public int UserRank = -1;

    [HideInInspector]
    public bool isTournamentStarted = false;

    /// <summary>
    /// Re-sorted by Score, highest first, after every merge, because the rank code relies on list
    /// order matching rank order.
    /// </summary>
    public List<TournamentPlayersDetails> lstTournamentPlayersDetails = new List<TournamentPlayersDetails>();

    [HideInInspector]
    public bool isRewardpopupViewed = true;

    [HideInInspector]
    public string UserName = String.Empty;

    /// <summary>
    /// Set to false when no server address is configured; nothing in this class sets it back to
    /// true, and while it is false the score, list, claim and reset calls do nothing.
    /// </summary>
    [HideInInspector]
    public bool isTournamentAvailable = true;


    /// <summary>
    /// Script names such as "tournamentchk.php" are appended directly to this value, so it has to
    /// end with a path separator.
    /// </summary>
    string API_URL = string.Empty;

    public void InitTournament()
    {
        API_URL = KeyManager.Instance.GetFieldValue_string("TournamentApiUrl", string.Empty);
        if (string.IsNullOrEmpty(API_URL))
        {
            isTournamentAvailable = false;
            return;
        }

        if (isTournamentAvailable && !isTournamentStarted)
        {
            // A player who has unlocked at least TotalLevels and at least the level saved under
            // LevelUpdateForVersion_ for this app version is not entered into a new tournament;
            // one already joined (saved TournamentId not 0) still goes on.
            if (UserProfile.LastUnlokedLevel >= UserProfile.TotalLevels && UserProfile.LastUnlokedLevel >= PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion) && PlayerPrefs.GetInt("TournamentId", 0) == 0)
                return;

            UserName = UserProfile.instance.GetUserName();
            // A guest or a player without a name is listed under the short unique id.
            if (UserName == "Guest User" || string.IsNullOrEmpty(UserName))
                UserName = UserProfile.instance.GetShortUniqueId();
			
			// With no name at all nothing starts; isTournamentStarted stays false, so a later call
			// tries again.
			if (UserName == null || UserName.Length <= 0)
				return;

            TournamentId = PlayerPrefs.GetInt("TournamentId", 0);
            TournamentSlotId = PlayerPrefs.GetInt("TournamentSlotId", 0);
            TournamentStartTime = PlayerPrefs.GetString("TournamentStartTime", string.Empty);
            TournamentRewardClaimStatus = PlayerPrefs.GetInt("TournamentRewardClaimStatus", 0);
            TournamentTotalScore = PlayerPrefs.GetInt("TournamentTotalScore", 0);

            // No saved tournament means the server is asked for an entry; otherwise the saved one
            // is checked for its remaining time.
            if (TournamentId == 0)
            {
                StartCoroutine(CheckTournamentEntry());
            }
            else
            {
                StartCoroutine(CheckForTournamentTime());
            }
        }
    }

    public IEnumerator CheckTournamentEntry(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        bool responseStatus = false;

        string url = API_URL + "tournamentchk.php";

        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        form.AddField("username", UserName);

        WWW www = new WWW(url, form);
        yield return www;

        // On a network error nothing changes and nothing is reset, so the saved tournament is kept
        // for the next try.
        if (www.error == null)
        {
            Debug.Log("CheckTournamentEntry: " + www.text);

            var response = Json.Deserialize(www.text) as Dictionary<string, object>;

            // Keys may come in any order. EndTime is ignored, isClaim is kept only in memory, and
            // Message, parsed as a bool, decides whether the reply counts as a success.
            foreach (KeyValuePair<string, object> item in response)
            {
                switch (item.Key)
                {
                    case "CompletionTime":
                        // Sets the timer's remaining time directly, which the check at 958 then
                        // reads.
                        CalculateTotalSeconds(item.Value.ToString());
                        break;
                    case "StartTime":
                        TournamentStartTime = item.Value.ToString();
                        PlayerPrefs.SetString("TournamentStartTime", TournamentStartTime);
                        break;
                    case "EndTime":
                        break;
                    case "Tournament_Id":
                        TournamentId = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentId", TournamentId);
                        break;
                    case "SlotNo":
                        TournamentSlotId = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentSlotId", TournamentSlotId);
                        break;
                    case "Score":
                        TournamentTotalScore = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentTotalScore", TournamentTotalScore);
                        break;
                    case "isClaim":
                        TournamentRewardClaimStatus = int.Parse(item.Value.ToString());
                        break;
                    case "Message":
                        responseStatus = bool.Parse(item.Value.ToString());
                        break;
                }
            }

            // A failed reply, or one arriving while a tournament is already running, clears the
            // local tournament below.
            if (responseStatus && !isTournamentStarted)
            {
                // Any isClaim value other than 0 clears the tournament locally instead of starting
                // it.
                if (TournamentRewardClaimStatus == 0)
                {
                    // With no time left, the timer is not started and the tournament is not marked
                    // started, but the list is still fetched at 986.
                    if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0)
                    {
                        PlayerPrefs.SetInt("Show_PreviousLevel_Help", 0);
                        Singleton<TournamentTimerController>.Instance.StartTimer();
                        // The player's own row is added at once, so the list shows them before the
                        // server's list arrives; its "Guest User" name is replaced by UserName
                        // when that list is merged (1212).
                        int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == UserProfile.uniqueId);
                        if (index == -1)
                        {
                            lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Guest User"));
                        }
                        else
                        {
                            lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                            lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                            lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                        }
                        lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                        if (OnTournamentDataFetched != null)
                            OnTournamentDataFetched(true);

                        doShowStartScreen = true;
                        if (OnTournamentScreenStatus != null)
                            OnTournamentScreenStatus(TournamentScreen.Start);

                        // This is set only after both events have been raised, so their handlers
                        // still read isTournamentStarted as false.
                        isTournamentStarted = true;
                        PlayerPrefs.SetInt("TournamentShowRescue", 0);

                        Singleton<DataBaseManager>.Instance.UpdateUserTournamentCount("Blast_Tournament");
                    }
                    GetUsersList();
                }
                else
                {
                    ResetTournamentData();
                }
            }
            else
            {
                ResetTournamentData();
            }
        }
    }

    /// <summary>
    /// Turns an "h:m:s" duration into seconds, e.g. "02:30:15" gives 2*3600 + 30*60 + 15 = 9015. A
    /// string with fewer than three parts leaves the remaining time as it was.
    /// </summary>
    void CalculateTotalSeconds(string time)
    {
        if (time.Split(':').Length > 2)
        {
            int hrs = int.Parse(time.Split(':')[0]);
            int min = int.Parse(time.Split(':')[1]);
            int secs = int.Parse(time.Split(':')[2]);
            Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = (hrs * 60 * 60) + (min * 60) + secs;
        }
    }

    /// <summary>
    /// Same reply format as CheckTournamentEntry, but this checks the saved tournament. When the
    /// time has already run out it marks the tournament completed, so the list fetch at 1097 ranks
    /// the player and raises Win or Close.
    /// </summary>
    public IEnumerator CheckForTournamentTime()
    {
        bool responseStatus = false;

        string url = API_URL + "tournament_time.php";

        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        form.AddField("tournamentid", TournamentId);

        WWW www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            Debug.Log("CheckForTournamentTime: " + www.text);

            var response = Json.Deserialize(www.text.Trim()) as Dictionary<string, object>;

            foreach (KeyValuePair<string, object> item in response)
            {
                switch (item.Key)
                {
                    case "CompletionTime":
                        CalculateTotalSeconds(item.Value.ToString());
                        break;
                    case "EndTime":
                        break;
                    case "StartTime":
                        TournamentStartTime = item.Value.ToString();
                        PlayerPrefs.SetString("TournamentStartTime", TournamentStartTime);
                        break;
                    case "Tournament_Id":
                        TournamentId = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentId", TournamentId);
                        break;
                    case "SlotNo":
                        TournamentSlotId = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentSlotId", TournamentSlotId);
                        break;
                    case "isClaim":
                        TournamentRewardClaimStatus = int.Parse(item.Value.ToString());
                        break;
                    case "Message":
                        responseStatus = bool.Parse(item.Value.ToString());
                        break;
                    case "Score":
                        TournamentTotalScore = int.Parse(item.Value.ToString());
                        PlayerPrefs.SetInt("TournamentTotalScore", TournamentTotalScore);
                        break;
                }
            }

            if (responseStatus)
            {
                if (TournamentRewardClaimStatus == 0)
                {
                    // Unlike the entry path, this is cleared whether or not time is left.
                    PlayerPrefs.SetInt("TournamentShowRescue", 0);
                    if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0)
                    {
                        isTournamentStarted = true;
                        PlayerPrefs.SetInt("Show_PreviousLevel_Help", 0);
                        Singleton<TournamentTimerController>.Instance.StartTimer();

                        if (OnTournamentDataFetched != null)
                            OnTournamentDataFetched(true);
                    }
                    else
                    {
                        isTournamentStarted = false;
                        isTournamentCompleted = true;
                    }

                    // Here the own row takes UserName straight away, and an existing row gets its
                    // name refreshed too.
                    int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == UserProfile.uniqueId);
                    if (index == -1)
                    {
                        lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, UserName));
                    }
                    else
                    {
                        lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                        lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                        lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                        lstTournamentPlayersDetails[index].Name = UserName;
                    }
                    lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                    GetUsersList();
                }
                else
                {
                    ResetTournamentData();
                }
            }
            else
            {
                ResetTournamentData();
            }
        }
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Without a connection the total stays local; because each post sends the whole
    /// TournamentTotalScore and not a gain, the next post that gets through carries any missed
    /// increments.
    /// </summary>
    public void CallUpdateTournamentScore()
    {
        if (isTournamentAvailable && UserProfile.instance.isInternetAvailable())
            StartCoroutine(UpdateTournamentScore());
    }

    /// <summary>
    /// The reply is not read, so a post that fails is made good only by a later post.
    /// </summary>
    public IEnumerator UpdateTournamentScore()
    {
        string url = API_URL + "tournament_scoreudp.php";

        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        form.AddField("tournamentid", TournamentId);
        form.AddField("slotno", TournamentSlotId);
        form.AddField("starttime", TournamentStartTime);
        form.AddField("score", TournamentTotalScore);
        form.AddField("username", UserName);

        WWW www = new WWW(url, form);
        yield return www;

        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// When isFromButton is true, the server's score for the player does not overwrite the local
    /// TournamentTotalScore.
    /// </summary>
    public void GetUsersList(bool isFromButton = false)
    {
        if (isTournamentAvailable && UserProfile.instance.isInternetAvailable())
            StartCoroutine(GetUsersListHelper(isFromButton));
    }

    public IEnumerator GetUsersListHelper(bool isFromButton)
    {
        string url = API_URL + "tournament_scorelist.php";

        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        form.AddField("tournamentid", TournamentId);
        form.AddField("slotno", TournamentSlotId);
        form.AddField("starttime", TournamentStartTime);
        form.AddField("score", TournamentTotalScore);
        form.AddField("username", UserName);

        WWW www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            var response = Json.Deserialize(www.text) as Dictionary<string, object>;
            // A reply without "data" leaves the list untouched, but the ranking at 1228 still
            // runs.
            if (response.ContainsKey("data"))
            {
                var userdata = (List<object>)response["data"];

                foreach (var data in userdata)
                {
                    TournamentPlayersDetails playerData = new TournamentPlayersDetails();
                    // Each player is an object whose keys name the fields and whose values are
                    // themselves objects. The switch is on the outer key, so a field takes the
                    // value of its inner object's entries, the last one winning if there are
                    // several.
                    foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)data)
                    {
                        var playervalue = (Dictionary<string, object>)item.Value;

                        foreach (KeyValuePair<string, object> itemp in playervalue)
                        {
                            switch (item.Key)
                            {
                                case "Unique_Id":
                                    playerData.Unique_Id = itemp.Value.ToString();
                                    break;
                                case "Tournament_Id":

                                    playerData.Tournament_Id = int.Parse(itemp.Value.ToString());
                                    break;
                                case "SlotNo":

                                    playerData.SlotNo = int.Parse(itemp.Value.ToString());
                                    break;
                                case "Score":

                                    playerData.Score = int.Parse(itemp.Value.ToString());
                                    break;
                                case "UserName":
                                    playerData.Name = itemp.Value.ToString();
                                    break;
                            }
                        }
                    }

                    // The merge is by Unique_Id: known rows are updated, new ones added, and rows
                    // missing from the reply are kept.
                    int index = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == playerData.Unique_Id);
                    if (index == -1)
                    {
                        lstTournamentPlayersDetails.Add(playerData);
                    }
                    else
                    {
                        lstTournamentPlayersDetails[index].Tournament_Id = playerData.Tournament_Id;
                        lstTournamentPlayersDetails[index].SlotNo = playerData.SlotNo;
                        lstTournamentPlayersDetails[index].Score = playerData.Score;
                        // The player's own row always shows UserName, whatever name the server
                        // holds.
                        if (lstTournamentPlayersDetails[index].Unique_Id != UserProfile.uniqueId)
                        {
                            lstTournamentPlayersDetails[index].Name = playerData.Name;
                        }
                        else
                        {
                            lstTournamentPlayersDetails[index].Name = UserName;
                            // After a button refresh, the row shows the server's score while
                            // TournamentTotalScore keeps the local one.
                            if (!isFromButton)
                            {
                                TournamentTotalScore = playerData.Score;
                            }
                        }
                    }
                }

                lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                if (OnTournamentUserListFetched != null)
                    OnTournamentUserListFetched();
                if (OnTournamentScoreUpdate != null)
                    OnTournamentScoreUpdate();
            }

            // Only after the time is up (set at 1081 or 1287) is the player ranked and the result
            // screen chosen.
            if (isTournamentCompleted)
            {
                int rank = 1;
                if (lstTournamentPlayersDetails.Count > 0)
                {
                    if (lstTournamentPlayersDetails.Count > 1)
                    {
                        // Distinct keeps first-seen order, so on the descending list this holds
                        // the scores from highest to lowest, and scoreCounter moves on one step at
                        // each change of score. Tied players share a rank and the next score skips
                        // ahead: scores 50, 50, 30, 10 give ranks 1, 1, 3, 4.
                        List<int> uniqueScoreList = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                        int scoreCounter = 0;
                        for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                        {
                            if (uniqueScoreList[scoreCounter] != lstTournamentPlayersDetails[i].Score)
                            {
                                scoreCounter += 1;
                                rank = i + 1;
                            }

                            if (lstTournamentPlayersDetails[i].Unique_Id == UserProfile.uniqueId)
                            {
                                UserRank = rank;
                                break;
                            }
                        }
                    }
                    else
                        rank = 1;
                }

                // Ranks 1 to 10 win a reward screen; any lower rank gets the close screen.
                if (rank > 0 && rank < 11)
                {
                    UserRank = rank;
                    if (OnTournamentRankUpdate != null)
                        OnTournamentRankUpdate();

                    doShowRewardScreen = true;
                    if (OnTournamentScreenStatus != null)
                        OnTournamentScreenStatus(TournamentScreen.Win);
                }
                else
                {
                    if (lstTournamentPlayersDetails.Count > 0)
                    {
                        doShowCloseScreen = true;
                        if (OnTournamentScreenStatus != null)
                            OnTournamentScreenStatus(TournamentScreen.Close);
                    }
                    else
                        ResetTournamentData();
                }
            }
        }
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Acts only while a tournament is running, so a second call does nothing. Marking it completed
    /// before the fetch is what makes GetUsersListHelper rank the player.
    /// </summary>
    public void CallAfterTimerStop()
    {
        if (isTournamentStarted)
        {
            isTournamentStarted = false;
            isTournamentCompleted = true;

            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
            GetUsersList();
        }
    }

    /// <summary>
    /// Any result other than Success reaches the caller as Exception; if the tournament is not
    /// available the callback is never called.
    /// </summary>
    public void CallClaim(Action<DataBaseManager.RequestStatus> callback)
    {
        if (isTournamentAvailable)
        {
            StartCoroutine(ClaimReward(delegate (DataBaseManager.RequestStatus obj)
            {
                if (obj == DataBaseManager.RequestStatus.Success)
                {
                    callback(DataBaseManager.RequestStatus.Success);
                }
                else
                    callback(DataBaseManager.RequestStatus.Exception);
            }));
        }
    }

    public IEnumerator ClaimReward(Action<DataBaseManager.RequestStatus> callback)
    {
        bool responseStatus = false;

        string url = API_URL + "userclaim.php";

        WWWForm form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        form.AddField("tournamentid", TournamentId);

        WWW www = new WWW(url, form);
        yield return www;

        if (www.error == null)
        {
            var response = Json.Deserialize(www.text.Trim()) as Dictionary<string, object>;

            foreach (KeyValuePair<string, object> item in response)
            {
                switch (item.Key)
                {
                    case "Message":
                        responseStatus = bool.Parse(item.Value.ToString());
                        break;
                }
            }

            // A successful claim clears all local state, so the next InitTournament asks for a new
            // entry.
            if (responseStatus)
            {
                doShowRewardScreen = false;
                ResetTournamentData();
                callback(DataBaseManager.RequestStatus.Success);
            }
            else
                callback(DataBaseManager.RequestStatus.Exception);
        }
        else
            callback(DataBaseManager.RequestStatus.Exception);
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// Clears PlayerPrefs and memory together, so a restart also finds no tournament and
    /// InitTournament goes back to asking for an entry. It also zeroes the timer's remaining time.
    /// </summary>
    public void ResetTournamentData()
    {
        if (isTournamentAvailable)
        {
            PlayerPrefs.SetInt("Show_PreviousLevel_Help", 1);
            PlayerPrefs.SetInt("TournamentId", 0);
            PlayerPrefs.SetInt("TournamentSlotId", 0);
            PlayerPrefs.SetString("TournamentStartTime", string.Empty);
            PlayerPrefs.SetInt("TournamentRewardClaimStatus", 0);
            PlayerPrefs.SetInt("TournamentTotalScore", 0);

            TournamentId = 0;
            TournamentSlotId = 0;
            TournamentRewardClaimStatus = 0;
            TournamentStartTime = string.Empty;

            TournamentTotalScore = 0;
            lstTournamentPlayersDetails.Clear();
            Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = 0;

            isTournamentCompleted = false;
            isTournamentStarted = false;
            doShowRewardScreen = false;
            doShowCloseScreen = false;
            doShowStartScreen = false;

            UserRank = -1;
            
            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
        }
    }

    /// <summary>
    /// Gains made while no tournament is running are dropped; each accepted gain updates listeners
    /// and posts the new total at once.
    /// </summary>
    public void IncreamentTournamentScore(int score)
    {
        if (isTournamentAvailable)
        {
            if (isTournamentStarted)
            {
                TournamentTotalScore += score;
                if (OnTournamentScoreUpdate != null)
                    OnTournamentScoreUpdate();
                CallUpdateTournamentScore();
            }
        }
    }
}
