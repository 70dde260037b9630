/*
 * Chooses easier or alternate level difficulties from how often a level has been retried.
 * Thresholds come from PlayerPrefs with built-in defaults, and the Update_* methods write some of
 * those keys. CheckForAlternateLevel maps a level's retry state to a difficulty.
 * CheckForAlternateOnRetry answers yes or no for a retry, using the per-objective averages in
 * lstObjectiveModes for levels below 41 and the per-level averages in lstLevelsAverageData from
 * level 41 up. currentObjectiveMode must be set before calls for levels below 41, because it
 * selects the averages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System;

public class LevelAverageRetryController : Singleton<LevelAverageRetryController> {

    [HideInInspector]
    public ObjectiveMode currentObjectiveMode;

    public XDocument levelXml;
    [SerializeField]
    public List<AverageLevelDataByObjective> lstObjectiveModes = new List<AverageLevelDataByObjective> ();

    [SerializeField]
    public List<AllLevelsAverageData> lstLevelsAverageData = new List<AllLevelsAverageData> ();
    /// <summary>
    /// Get_LevelsCount_Tocheck_Difficulty reads this value back and falls back to 4 when the key
    /// was never written.
    /// </summary>
    public void Update_LevelsCount_Tocheck_Difficulty (int value) {
        PlayerPrefs.SetInt ("Last_Number_Of_Levels_ToCheck_Difficulty", value);
    }

    int Get_LevelsCount_Tocheck_Difficulty () {
        return PlayerPrefs.GetInt ("Last_Number_Of_Levels_ToCheck_Difficulty", 4);
    }

    public void Update_Min_Powers_Used_InLast_Few_Levels (int value) {
        PlayerPrefs.SetInt ("Min_Powers_Used_InLast_Few_Levels", value);
    }

    int Get_Min_Powers_Used_InLast_Few_Levels () {
        return PlayerPrefs.GetInt ("Min_Powers_Used_InLast_Few_Levels", 4);
    }

    public void Update_Min_Rescue_Used_InLast_Few_Levels (int value) {
        PlayerPrefs.SetInt ("Min_Rescue_Used_InLast_Few_Levels", value);
    }

    int Get_Min_Rescue_Used_InLast_Few_Levels () {
        return PlayerPrefs.GetInt ("Min_Rescue_Used_InLast_Few_Levels", 2);
    }

    /// <summary>
    /// Each getter returns its literal default until the key has been written.
    /// </summary>
    int Get_Level_20_to_25_Avg_Objective () {
        return PlayerPrefs.GetInt ("Level_20_to_25_Avg_Objective", 50);
    }

    int Get_Level_26_to_35_Avg_Objective () {
        return PlayerPrefs.GetInt ("Level_26_to_35_Avg_Objective", 50);
    }

    int Get_Level_36_to_50_Avg_Objective () {
        return PlayerPrefs.GetInt ("Level_36_to_50_Avg_Objective", 50);
    }

    int Get_Boss_Avg_Remaining_Health_LevelUpto_30 () {
        return PlayerPrefs.GetInt ("Boss_Avg_Remaining_Health_LevelUpto_30", 20);
    }

    int Get_Boss_Avg_Remaining_Health_Level_Above_30 () {
        return PlayerPrefs.GetInt ("Boss_Avg_Remaining_Health_Level_Above_30", 30);
    }

    void Start () {

    }

    public bool CheckAlternateForBossLevels (LevelData ld, LevelDifficulty currentDifficulty) {
        return false;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the first block fires on DifficultyBy 99, or on
    /// DifficultyBy 1 at exactly the first retry, and for levels up to 20 it resets to the default
    /// before any retry rule applies.
    /// </summary>
    public LevelDifficulty CheckForAlternateLevel (LevelData ld, LevelDifficulty currentDifficulty,
        LevelDifficulty defaultDifficulty) {

        int levelRetry = GetPreDefinedLevelRetry (ld);
        if (ld.LevelNo <= 20) {
            if (ld.DifficultyBy == 1 && ld.TotalLevelRetry == 1 || ld.DifficultyBy == 99) // If it's 1st retry and difficulty is 1 OR difficulty is 99
            {
                if (currentDifficulty != defaultDifficulty) {
                    return defaultDifficulty;
                }
            }
        }

        // A threshold of 0 or less disables the switch. For levels up to 20, any positive
        // threshold switches at once, to Easy when still on the default and otherwise to Special.
        // Above level 20 the switch waits for retries: level 25, with default threshold 2, becomes
        // Special at TotalLevelRetry 2 and keeps currentDifficulty at 1.
        if (levelRetry > 0) {
            if (ld.LevelNo <= 20) {
                if (currentDifficulty == defaultDifficulty) {
                    return LevelDifficulty.Easy;
                } else {
                    return LevelDifficulty.Special;
                }
            } else {
                if (ld.TotalLevelRetry >= levelRetry)
                {
                    return LevelDifficulty.Special;
                }

            }
        }

        return currentDifficulty;
    }

    /// <summary>
    /// TryParse always assigns its out value, so the server time used to initialise systemTime is
    /// overwritten; on a failed parse systemTime becomes DateTime.MinValue.
    /// </summary>
    double GetHoursDifferenceFromStartTime (string startTime) {
        DateTime systemTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
        DateTime.TryParse (startTime, out systemTime);
        return (Singleton<IpAddressManager>.Instance.GetCurrentServerTime () - systemTime).TotalHours;
    }

    /// <summary>
    /// Picks the threshold by level band: level 45 falls in the up-to-60 band and reads
    /// AvgRetry_LevelUpto_60, with default 4. Every level above 180 uses the up-to-200 key. For the
    /// keys of levels up to 20, 30 and 40, the defaults here are 1, 2 and 3, while
    /// CheckForAlternateOnRetry uses 3, 5 and 7.
    /// </summary>
    int GetPreDefinedLevelRetry (LevelData ld) {

        int retryCount = 0;
        if (ld.LevelNo <= 20) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_20", 1);
        } else if (ld.LevelNo <= 30) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_30", 2);
        } else if (ld.LevelNo <= 40) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_40", 3);
        } else if (ld.LevelNo <= 60) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_60", 4);
        } else if (ld.LevelNo <= 80) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_80", 4);
        } else if (ld.LevelNo <= 100) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_100", 6);
        } else if (ld.LevelNo <= 120) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_120", 6);
        } else if (ld.LevelNo <= 140) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_140", 6);
        } else if (ld.LevelNo <= 160) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_160", 6);
        } else if (ld.LevelNo <= 180) {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_180", 6);
        } else {
            retryCount = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_200", 6);
        }

        return retryCount;
    }

    /// <summary>
    /// Moves one step easier along Hard, MediumPlus, Medium, EasyMedium and Special; any other
    /// value comes back unchanged.
    /// </summary>
    LevelDifficulty GetAlternateLeveltype (LevelDifficulty levelDifficulty) {
        if (levelDifficulty == LevelDifficulty.Hard) {
            levelDifficulty = LevelDifficulty.MediumPlus;
        } else if (levelDifficulty == LevelDifficulty.MediumPlus) {
            levelDifficulty = LevelDifficulty.Medium;
        } else if (levelDifficulty == LevelDifficulty.Medium) {
            levelDifficulty = LevelDifficulty.EasyMedium;
        } else if (levelDifficulty == LevelDifficulty.EasyMedium) {
            levelDifficulty = LevelDifficulty.Special;
        }
        return levelDifficulty;
    }

    public bool CheckForAlternateOnRetry (LevelData ld, LevelDifficulty difficulty) {
        // A Special difficulty, or a level with a positive score, always gets false.
        if (difficulty != LevelDifficulty.Special) {
            if (ld.LevelScore <= 0) {
                int levelRetryCount = 0;
                // Below level 41, the objective-mode average must exist for this difficulty, and
                // the band average plus its percentage sets the bar. Example: level 25 reads
                // averageRetry 5 by default; with AverageRetryPercentage 30 the extra is ceil(1.5)
                // = 2, so 7 retries are needed, and 5 or 6 pass only the first test.
                if (ld.LevelNo < 41) {
                    List<Episode1AverageLevelData> lstData = new List<Episode1AverageLevelData> ();
                    int indexNo = lstObjectiveModes.FindIndex (x => x.objectiveMode == currentObjectiveMode);
                    if (indexNo > -1) {
                        // Find uses the same match as the FindIndex above, so it finds an entry
                        // here.
                        lstData = lstObjectiveModes.Find (x => x.objectiveMode == currentObjectiveMode).lstAvgLevelRetry;
                        int dataIndexNo = lstData.FindIndex (x => x.LevelType == difficulty);
                        if (dataIndexNo > -1) {
                            levelRetryCount = GetLevelTotalRetry (difficulty, ld);
                            //Also check for based on 20,30,40 level.
                            int averageRetry = 0;
                            if (ld.LevelNo <= 20) {
                                averageRetry = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_20", 3);
                            } else if (ld.LevelNo <= 30) {
                                averageRetry = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_30", 5);
                            } else {
                                averageRetry = PlayerPrefs.GetInt ("AvgRetry_LevelUpto_40", 7);
                            }

                            if (averageRetry > 0 && levelRetryCount >= averageRetry) {
                                int retryToChk = GetPercentageOfRetry (lstData[dataIndexNo].AverageRetryPercentage, averageRetry);
                                if (levelRetryCount >= (averageRetry + retryToChk)) {
                                    return true;
                                }
                            }
                        }
                    }
                    // Apart from the averages, reaching 7 retries below level 41 returns true,
                    // even when no objective-mode data exists.
                    levelRetryCount = GetLevelTotalRetry (difficulty, ld);
                    if (levelRetryCount >= 7) {
                        return true;
                    }
                } else {
                    // With no entry for this level and user type, the method returns false and
                    // requests nothing from the server.
                    int levelIndex = lstLevelsAverageData.FindIndex (x => x.LevelNo == ld.LevelNo && x.UserType == UserProfile.instance.currentUserType.ToString ());
                    if (levelIndex > -1) {
                        AllLevelsAverageData allLevelsAverageData = lstLevelsAverageData[levelIndex];
                        levelRetryCount = GetLevelTotalRetry (difficulty, ld);
                        int averageLevelRetry = 0;
                        float averageObjectivePercentage = 0;
                        int defaultRetryToCheck = 0;
                        // Special and any other value leave the averages at 0, which fails the
                        // averageLevelRetry > 0 test below.
                        switch (difficulty) {
                            case LevelDifficulty.Hard:
                                averageLevelRetry = allLevelsAverageData.H_AverageRetry;
                                averageObjectivePercentage = allLevelsAverageData.H_AverageObjectivePercentage;
                                defaultRetryToCheck = allLevelsAverageData.H_CheckAverageRetryAfterRetryCount;
                                break;
                            case LevelDifficulty.MediumPlus:
                                averageLevelRetry = allLevelsAverageData.MP_AverageRetry;
                                averageObjectivePercentage = allLevelsAverageData.MP_AverageObjectivePercentage;
                                defaultRetryToCheck = allLevelsAverageData.MP_CheckAverageRetryAfterRetryCount;
                                break;
                            case LevelDifficulty.Medium:
                                averageLevelRetry = allLevelsAverageData.M_AverageRetry;
                                averageObjectivePercentage = allLevelsAverageData.M_AverageObjectivePercentage;
                                defaultRetryToCheck = allLevelsAverageData.M_CheckAverageRetryAfterRetryCount;
                                break;
                            case LevelDifficulty.EasyMedium:
                                averageLevelRetry = allLevelsAverageData.EM_AverageRetry;
                                averageObjectivePercentage = allLevelsAverageData.EM_AverageObjectivePercentage;
                                defaultRetryToCheck = allLevelsAverageData.EM_CheckAverageRetryAfterRetryCount;
                                break;
                            case LevelDifficulty.Easy:
                                averageLevelRetry = allLevelsAverageData.E_AverageRetry;
                                averageObjectivePercentage = allLevelsAverageData.E_AverageObjectivePercentage;
                                defaultRetryToCheck = allLevelsAverageData.E_CheckAverageRetryAfterRetryCount;
                                break;
                        }

                        // Two gates apply: at least the per-difficulty minimum of retries, and at
                        // least the average plus its percentage. Example: with average 4, 25
                        // percent and minimum 3, the extra is ceil(1.0) = 1, so 5 retries return
                        // true.
                        if ((averageLevelRetry > 0 && levelRetryCount >= defaultRetryToCheck))
                        {

                            // Check for the retry to be calculated
                            int retryToChk = GetPercentageOfRetry (averageObjectivePercentage, averageLevelRetry);
                            if (levelRetryCount >= (averageLevelRetry + retryToChk)) {
                                return true;
                            }

                        }

                        // Reached only when no true was returned; asks for this level's averages
                        // while the entry is still marked as not fetched from the server.
                        if (lstLevelsAverageData[levelIndex].isFetchedFromServer == 0) {
                            Singleton<DataBaseManager>.Instance.GetLevelAvgData (ld.LevelNo);
                        }

                    }

                }

            }

        }
        return false;
    }

    int GetLevelTotalRetry (LevelDifficulty difficulty, LevelData ld) {
        int totalRetryCount = 0;
        return totalRetryCount;
    }

    // Check for the retry to be calculated
    int GetPercentageOfRetry (float percentage, int retryCount) {
        // The division is done in float, so 30 becomes 0.3, and any fraction rounds up: 5 retries
        // at 30 percent give ceil(1.5) = 2, and 0 percent gives 0.
        int retryTocheck = Mathf.CeilToInt (retryCount * (percentage / 100));
        return retryTocheck;
    }

    public enum VideoWatchFor {
        Boost,
        Rescue
    }
}
