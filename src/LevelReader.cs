/*
 * Picks which XML level file to load for the current level. It first settles on a difficulty from
 * the player's averaged performance, the level's stored type and the retry controller, then
 * searches for file variants by suffix in a fixed fallback order. GetLevelXdoc chooses the
 * difficulty and passes it to CheckAndLoadLevel_New. That method tries a special-level file first,
 * then suffixed variants through CheckAndLoadLevelFromLevelType_New. On a hit,
 * SetLevelTypeFromSuffix records the loaded variant's difficulty on GamePlayUI and in the saved
 * level data. The shared userTraverse field, written by the difficulty helpers, decides whether a
 * missing variant falls back straight to the unsuffixed file or first walks down through easier
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using System;
using TMPro;

public partial class LevelReader : MonoBehaviour
{
    /// <summary>
    /// Shared instance, assigned by the first LevelReader to run Awake.
    /// </summary>
    public static LevelReader instance;
    private int[] RandomCandySeed;

    #region Variable
    public List<int> MoveIntervals = new List<int>();
    // when randomize_condition_from_xml random nos
    [HideInInspector]
    public List<int> BoardCandyProbability = new List<int>();

    private List<List<int>> ColorToDisplayProbByMove = new List<List<int>>();

    // if TotalColors != TotalProb
    private List<int> ColorsNoList = new List<int>() { 1, 2, 3, 4, 5, 6, 7 };

    private List<int> GetOtherColors = new List<int>();

    private int TotalColors = 6;

    private List<int> candy1 = new List<int>();
    private List<int> candy2 = new List<int>();
    private List<int> candy3 = new List<int>();
    private List<int> candy4 = new List<int>();
    private List<int> candy5 = new List<int>();
    private List<int> candy6 = new List<int>();
    private List<int> candy7 = new List<int>();

    private List<int> sameCandy1 = new List<int>();
    private List<int> sameCandy2 = new List<int>();
    private List<int> sameCandy3 = new List<int>();

    private int index = -1;

    private List<int> ringggX = new List<int>();
    private List<int> ringggY = new List<int>();
    private List<int> ringggHealth = new List<int>();

    private List<int> fruitPizzaX = new List<int>();
    private List<int> fruitPizzaY = new List<int>();
    private List<int> fruitPizzaId = new List<int>();

    private List<int> iceCreamX = new List<int>();
    private List<int> iceCreamY = new List<int>();
    private List<int> iceCreamShape = new List<int>();
    private List<int> iceCreamHealth = new List<int>();
    public bool ProbabilityByMove = false;

    public int CurrentAddedSpaceRowForCage = 0;

    //increment move by this value
    public int MoveInterval;
    private int lastBoardValue = 1;

    private int CurrentBoard = 1;
    /// <summary>
    /// Starts as NotDefined and is set by GetLevelXdoc before any lookup. CheckAndLoadLevel_New
    /// compares the requested difficulty against it, and SetLevelTypeFromSuffix uses its name when
    /// the unsuffixed file is loaded, so it must be set first.
    /// </summary>
    private LevelDifficulty defaultDifficulty = LevelDifficulty.NotDefined;
    public string startTime = "0";
    private List<string> moldCandyId = new List<string>();

    private List<string> multiColorCandyId = new List<string>();
    private List<BlockManager> teleportObjectsPair = new List<BlockManager>();

    private int totalJelly;
    /// <summary>
    /// Direction of the last difficulty change: 1 after the step-up helpers, -1 after the step-down
    /// ones or the retry-controller path. CheckAndLoadLevel_New only checks whether it is above
    /// zero. GetLevelXdoc does not reset it, so on the "M" path below the threshold it keeps
    /// whatever value it already had.
    /// </summary>
    private int userTraverse=0;

    public int TotalObjectiveCount;
    private Text LevelNoText;

    #endregion

    /// <summary>
    /// Keeps one LevelReader. The first to wake becomes instance; any later one destroys its own
    /// GameObject and returns, so instance keeps pointing at the first.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }
    }



    /// <summary>
    /// Returns the parsed level XML for UserProfile.CurrentLevel, or null if no variant exists. As
    /// side effects it may change data.DifficultyBy or LevelType and save them, and it sets
    /// GamePlayUI.instance.currentLevelDifficulty.
    /// </summary>
    private XDocument GetLevelXdoc(int levelNo, LevelData data)
    {
        // Stays 0 unless the average below is computed, so for levels outside 2–20, or while a
        // special theme runs, the 83 threshold is never reached.
        int userLevelPer = 0;

        if ( levelNo > 1 && levelNo < 21 && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            int totalPer = 0;
            // Split always returns at least one element, so Count > 0 holds even for the empty
            // default. That single empty entry is parsed like any other.
            List<string> userbehaviour = UnityEngine.PlayerPrefs.GetString("UserBehaviourPer",string.Empty).Split('_').ToList();
            if(userbehaviour.Count > 0)
            {
                foreach (var item in userbehaviour)
                {
                    totalPer += item.TryParseInt(0);
                }
                // Rounded mean of the stored percentages, for example "90_80_85" gives 255 / 3 =
                // 85, which meets the 83 threshold.
                userLevelPer = (int)Mathf.Round((float)totalPer / (float)userbehaviour.Count);
            }
        }
        

        // Levels below 2 skip every adjustment and request EasyMedium, which equals
        // defaultDifficulty. CheckAndLoadLevel_New therefore tries the unsuffixed file first. This
        // path does not write currentLevelDifficulty itself; only a successful suffixed load does.
        if (levelNo < 2) {
            defaultDifficulty = LevelDifficulty.EasyMedium;
            return CheckAndLoadLevel_New(defaultDifficulty);
        }
        else
        {
            // Looks up the difficulty by UserProfile.CurrentLevel rather than by the levelNo
            // argument.
            defaultDifficulty = LevelDifficultiesGetter.instance.GetLevelDifficulty(UserProfile.CurrentLevel);
            // Stored type "M": an average of 83 or more raises the difficulty one step, marks
            // DifficultyBy as 1 and saves the data. Below that, the default difficulty is used
            // unchanged.
            if (data.LevelType == "M")
            {
                // USER PERFORMANCE Per
                if (userLevelPer >= 83)
                {
                    GamePlayUI.instance.currentLevelDifficulty = GetHigherDifficulty(defaultDifficulty);
                    data.DifficultyBy = 1;
                    UserProfile.instance.UpdateLevelData(data, true);
                }
                else
                {
                    GamePlayUI.instance.currentLevelDifficulty = defaultDifficulty;
                }
            }
            else
            {
                // Any other stored type is read as a comma list, and its last entry is used if it
                // exactly matches an enum member name. For example "Runtime_Hard", as written by
                // SetLevelTypeFromSuffix, is not a member name, so the difficulty getter decides
                // instead.
                List<string> dataTypes = data.LevelType.Split(',').ToList();
                string loadedLevelType = dataTypes[dataTypes.Count - 1];

                if (Enum.IsDefined(typeof(LevelDifficulty), loadedLevelType))
                {
                    GamePlayUI.instance.currentLevelDifficulty = (LevelDifficulty)Enum.Parse(typeof(LevelDifficulty), loadedLevelType);
                }
                else
                {
                    GamePlayUI.instance.currentLevelDifficulty = LevelDifficultiesGetter.instance.GetLevelDifficulty(UserProfile.CurrentLevel);
                }
                
                // Every non-Special result forces userTraverse to -1, so the search walks down
                // through easier variants. The retry controller may then swap the difficulty. A
                // DifficultyBy of 99 is cleared to 0 and saved through UpdateXmlData.
                if (GamePlayUI.instance.currentLevelDifficulty != LevelDifficulty.Special)
                {
                    userTraverse = -1;
                    GamePlayUI.instance.currentLevelDifficulty = Singleton<LevelAverageRetryController>.Instance.CheckForAlternateLevel(data, GamePlayUI.instance.currentLevelDifficulty, defaultDifficulty);
                    if (data.DifficultyBy == 99)
                    {
                        data.DifficultyBy = 0;
                        UserProfile.instance.UpdateXmlData(data, true, string.Empty);
                    }
                }
            }
        }
        // Loads with the difficulty just stored on GamePlayUI by one of the branches above.
        return CheckAndLoadLevel_New(GamePlayUI.instance.currentLevelDifficulty); 
    }

    /// <summary>
    /// One step up the ladder Easy, EasyMedium, Medium, MediumPlus, Hard, with Hard staying Hard;
    /// those five cases set userTraverse to 1. Special and NotDefined come back unchanged and leave
    /// userTraverse as it was.
    /// </summary>
    private LevelDifficulty GetHigherDifficulty(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.Easy)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.EasyMedium;
        }
        else if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        else if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        return levelDifficulty;
    }

    /// <summary>
    /// One step down: Hard to MediumPlus, MediumPlus to Medium, Medium to EasyMedium, EasyMedium to
    /// Special. Any other value comes back unchanged. Every path, including the final else, sets
    /// userTraverse to -1.
    /// </summary>
    private LevelDifficulty GetAlternateLeveltype(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = -1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = -1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = -1;
            levelDifficulty = LevelDifficulty.EasyMedium;
        }
        else if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = -1;
            levelDifficulty = LevelDifficulty.Special;
        }
        else { userTraverse = -1;}
        return levelDifficulty;
    }
    /// <summary>
    /// Keeps EasyMedium, Medium and MediumPlus as they are with userTraverse 1, and lowers Hard to
    /// MediumPlus with userTraverse -1. Easy and Special pass through without touching
    /// userTraverse.
    /// </summary>
    private LevelDifficulty GetPoorUserLeveltype(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.EasyMedium;
        }
        else if(levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = -1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        return levelDifficulty;
    }
    /// <summary>
    /// Raises EasyMedium to Medium and keeps Medium, MediumPlus and Hard, setting userTraverse to 1
    /// in each of those cases. Easy and Special pass through with userTraverse untouched.
    /// </summary>
    private LevelDifficulty GetAverageUserLeveltype(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        return levelDifficulty;
    }
    /// <summary>
    /// Raises EasyMedium, Medium and MediumPlus one step and keeps Hard, setting userTraverse to 1
    /// in each case. Easy is not handled and comes back unchanged.
    /// </summary>
    private LevelDifficulty GetGoodUserLeveltype(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        else if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        return levelDifficulty;
    }
    
    /// <summary>
    /// Maps each difficulty exactly as GetGoodUserLeveltype does, case for case.
    /// </summary>
    private LevelDifficulty GetExpertUserLeveltype(LevelDifficulty levelDifficulty)
    {
        if (levelDifficulty == LevelDifficulty.EasyMedium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Medium;
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.MediumPlus;
        }
        else if (levelDifficulty == LevelDifficulty.MediumPlus)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        else if (levelDifficulty == LevelDifficulty.Hard)
        {
            userTraverse = 1;
            levelDifficulty = LevelDifficulty.Hard;
        }
        return levelDifficulty;
    }

    /// <summary>
    /// Builds GamePlayUI.levelType from a source prefix plus the difficulty name for the file
    /// suffix, sets the short code and currentLevelDifficulty, then saves levelType into the
    /// current level's data. For example, Runtime with "_MP" gives "Runtime_MediumPlus" and the
    /// code "MP"; Persistent or Resource with "_H" gives "Hard".
    /// </summary>
    private void SetLevelTypeFromSuffix(LevelLoadFom loadfrom, string loadedLevelType)
    {
        switch (loadfrom)
        {
            case LevelLoadFom.Server:
                GamePlayUI.instance.levelType = "Server_";
                break;
            case LevelLoadFom.Runtime:
                GamePlayUI.instance.levelType = "Runtime_";
                break;
            default:
                GamePlayUI.instance.levelType = string.Empty;
                break;
        }

        // A suffix not listed here adds nothing to the prefix and leaves the short code and
        // difficulty as they were.
        switch (loadedLevelType)
        {
            case "_SPL":

                GamePlayUI.instance.levelType += "Special";
                GamePlayUI.instance.levelTypeForRemainingObj = "Spl";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;

                break;
            case "_SP":
                GamePlayUI.instance.levelType += "Easy";

                GamePlayUI.instance.levelTypeForRemainingObj = "E";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Easy;
                break;
            case "_EM":
                GamePlayUI.instance.levelType += "EasyMedium";

                GamePlayUI.instance.levelTypeForRemainingObj = "EM";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.EasyMedium;
                break;
            // For the unsuffixed file the name comes from defaultDifficulty, while
            // levelTypeForRemainingObj and currentLevelDifficulty keep their earlier values.
            case "":
                GamePlayUI.instance.levelType += defaultDifficulty.ToString();
                break;
            case "_M":
                GamePlayUI.instance.levelType += "Medium";

                GamePlayUI.instance.levelTypeForRemainingObj = "M";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Medium;
                break;
            case "_MP":
                GamePlayUI.instance.levelType += "MediumPlus";

                GamePlayUI.instance.levelTypeForRemainingObj = "MP";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.MediumPlus;
                break;
            case "_H":
                GamePlayUI.instance.levelType += "Hard";

                GamePlayUI.instance.levelTypeForRemainingObj = "H";
                GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Hard;
                break;
        }

        var levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        // A "Server" prefix replaces the short code with "SS". Otherwise an empty levelType is
        // saved as "Medium".
        if (GamePlayUI.instance.levelType.Contains("Server"))
        {
            levelData.LevelType = GamePlayUI.instance.levelType;

            GamePlayUI.instance.levelTypeForRemainingObj = "SS";
        }
        else
        {
            levelData.LevelType = GamePlayUI.instance.levelType == string.Empty ? "Medium" : GamePlayUI.instance.levelType;
        }
        UserProfile.instance.UpdateLevelData(levelData, true, UserProfile.instance.GetCurrentRunningSpecialTheme());
    }

    /// <summary>
    /// Returns the first level XML found for the requested difficulty, or null. A file in the
    /// SpecialLevels folder for this level always wins: it marks the level Server_Special with
    /// DifficultyBy 4 and saves that before returning. After that, each difficulty has its own
    /// ordered list of suffixes to try.
    /// </summary>
    private XDocument CheckAndLoadLevel_New(LevelDifficulty levelDifficulty)
    {
        XDocument doc = null;

        doc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + "_SPL", XMLParser.PersistantDirectory.SpecialLevels.ToString());
        if (doc != null)
        {
            GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
            GamePlayUI.instance.levelType = "Server_Special";
            GamePlayUI.instance.levelTypeForRemainingObj = "SS";
            var levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel,string.Empty);
            levelData.DifficultyBy = 4;
            levelData.LevelType = "Server_Special";
            UserProfile.instance.UpdateLevelData(levelData, true);
            return doc;
        }

        // When the request equals the default difficulty, only the unsuffixed file is tried, here
        // and again at the end.
        if(defaultDifficulty == levelDifficulty)
        {
            doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
            if(doc != null)
            {
                return doc;
            }
        }else if (levelDifficulty == LevelDifficulty.Hard)
        {
            // A positive userTraverse means the player was stepped up, so a missing "_H" falls
            // back straight to the unsuffixed file. Otherwise the search goes _H, _MP, _M, _EM,
            // _SP, then unsuffixed, stopping at the first hit.
            if(userTraverse > 0)
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_H");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
            else
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_H");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_MP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_M");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_EM");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_SP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
                
            
        }else if(levelDifficulty == LevelDifficulty.MediumPlus)
        {
            // Same pattern one level lower: after a step up, "_MP" then unsuffixed; otherwise
            // "_MP" down through "_SP", then unsuffixed.
            if(userTraverse > 0)
            {

                doc = CheckAndLoadLevelFromLevelType_New(doc, "_MP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
            else
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_MP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_M");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_EM");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_SP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
                
        }
        else if (levelDifficulty == LevelDifficulty.Medium)
        {
            // After a step up, "_M" then unsuffixed; otherwise "_M", "_EM", "_SP", then
            // unsuffixed.
            if(userTraverse > 0)
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_M");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
            else
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_M");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_EM");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_SP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
                
            
        }else if(levelDifficulty == LevelDifficulty.EasyMedium)
        {
            // After a step up, "_EM" then unsuffixed; otherwise "_EM", "_SP", then unsuffixed.
            if(userTraverse > 0)
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_EM");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
            else
            {
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_EM");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, "_SP");
                if (doc != null)
                {
                    return doc;
                }
                doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
                if (doc != null)
                {
                    return doc;
                }
            }
                
            
        }else if(levelDifficulty == LevelDifficulty.Easy)
        {
            // Easy files carry the "_SP" suffix, which SetLevelTypeFromSuffix maps back to Easy.
            doc = CheckAndLoadLevelFromLevelType_New(doc, "_SP");
            if (doc != null)
            {
                return doc;
            }
            doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
            if (doc != null)
            {
                return doc;
            }
        }
        else if(levelDifficulty == LevelDifficulty.Special)
        {
            // Special looks for "_SPL" in the CommonLevels folder, which differs from the
            // SpecialLevels lookup at the top.
            doc = CheckAndLoadLevelFromLevelType_New(doc, "_SPL");
            if (doc != null)
            {
                return doc;
            }
            doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
            if (doc != null)
            {
                return doc;
            }
        }

        // Last resort for difficulties with no branch above, such as NotDefined, and for branches
        // that found nothing. It repeats a lookup some branches have already made.
        doc = CheckAndLoadLevelFromLevelType_New(doc, string.Empty);
        if (doc != null)
        {
            return doc;
        }

        // doc is null here, so the caller receives null.
        return doc;
    }

    /// <summary>
    /// Looks for "Level-&lt;level&gt;&lt;suffix&gt;" in the persistent CommonLevels folder first.
    /// If it is absent there, it checks the runtime episode folder when a runtime episode is
    /// active, and otherwise the bundled Resources path Xmls/Levels. The incoming xDoc is
    /// overwritten, never read. Each hit records the variant through SetLevelTypeFromSuffix with
    /// its source.
    /// </summary>
    private XDocument CheckAndLoadLevelFromLevelType_New(XDocument xDoc, string leveltype)
    {
        xDoc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + leveltype, XMLParser.PersistantDirectory.CommonLevels.ToString());
        if (xDoc != null)
        {
            SetLevelTypeFromSuffix(LevelLoadFom.Persistent, leveltype);
        }
        else if (UserProfile.isRuntimeEpisode)
        {
            // The level type is written for the runtime episode only when this lookup finds the
            // file, so levelType and the saved level data follow the variant actually loaded.
            xDoc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + leveltype, XMLParser.PersistantDirectory.Episodelevels.ToString());
            if (xDoc != null)
                SetLevelTypeFromSuffix(LevelLoadFom.Runtime, leveltype);
        }
        else
        {
            // The Resources asset is loaded twice: once to test for its presence and once to read
            // it. The asset's ToString text is what gets parsed as XML.
            if (Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel.ToString() + leveltype) != null)
            {
                // levelType and the saved data are written before parsing, so if Parse throws they
                // already name this variant.
                SetLevelTypeFromSuffix(LevelLoadFom.Resource, leveltype);
                xDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + leveltype).ToString());
            }
        }
        return xDoc;
    }

  
}
