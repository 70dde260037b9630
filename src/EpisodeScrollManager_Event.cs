/*
 * Paints the level buttons of the running tournament's map from the player's tournament progress
 * and theme results. Each time the map is enabled it repaints every button from 1 to the
 * tournament's level count and moves a particle over the current level. It reads shared state from
 * LevelTournamentManager, UserProfile and EpisodeScreenManager, and it does nothing until the
 * tournament details and theme results are loaded. Other scripts reach the first instance through
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map of a level tournament ("EpisodeScreen-Content-1-Level_5" / "-Level_10"): paints
/// the tournament's level buttons from the player's tournament progress and keeps the particle over
/// the current level. A variant of EpisodeScrollManager for the tournament's short map.
/// </summary>
public class EpisodeScrollManager_Event : MonoBehaviour
{
    public static EpisodeScrollManager_Event Instance;
    public GameObject levelContainer;

    [SerializeField] private Color CompletedLevelButtonStroke;
    [SerializeField] private Color UnlockedLevelButtonStroke;
    [SerializeField] private Color LockedLevelButtonStroke;
    [SerializeField] private Sprite completeLevelSprite;
    [SerializeField] private Sprite lastUnlockLevelSprite;

    public Transform CurrentLevelParticle;

    public Sprite GetlastUnlockLevelSprite
    {
        get { return lastUnlockLevelSprite; }
    }

    private void Awake()
    {
        // Only the first instance is kept; later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnEnable()
    {
        // The buttons are repainted every time the map is shown, so progress made while it was
        // hidden shows up.
        InitializeEventContent();
    }

    /// <summary>
    /// Levels before the current one are drawn won with their stars, the current one with the
    /// current-level look, and the later ones locked.
    /// </summary>
    public void InitializeEventContent()
    {
        // Without a container, tournament details or theme results there is nothing to paint from,
        // so the buttons keep their last look.
        if (levelContainer == null || LevelTournamentManager.Instance == null || LevelTournamentManager.Instance.CurrentTournamentDetails == null || UserProfile.ThemelevelDetails == null)
        {
            return;
        }
        string theme = LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType.ToString();
        int totalLevels = LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels;
        int currentLevel = LevelTournamentManager.Instance.CurrentLevelProgress;
        // Results are matched by the tournament type's enum name against the Theme text.
        List<LevelData> data = UserProfile.ThemelevelDetails.FindAll(o => o.Theme == theme);
        for (int levelNo = 1; levelNo <= totalLevels; levelNo++)
        {
            Transform level = levelContainer.transform.Find("Level-" + levelNo);
            // A level number with no button, or a button without Level-Content, is skipped.
            if (level == null || level.Find("Level-Content") == null)
            {
                continue;
            }
            Transform levelContent = level.Find("Level-Content");
            Transform enable = levelContent.Find("enable");
            Transform disable = levelContent.Find("disable");
            Text levelText = levelContent.Find("txt-level").GetComponent<Text>();
            levelText.text = levelNo.ToString();
            // This stays null when the level has no saved result, and a won level then shows no
            // stars.
            LevelData tempLevel = data.Find(o => o.LevelNo == levelNo);
            // Example: with currentLevel 3, levels 1 and 2 are drawn won, level 3 current, and
            // levels 4 and up locked.
            if (levelNo < currentLevel)
            {
                disable.gameObject.SetActive(false);
                enable.gameObject.SetActive(true);
                enable.GetComponent<Image>().sprite = completeLevelSprite;
                levelText.GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
                int starCount = tempLevel != null ? tempLevel.LevelStar : 0;
                for (int i = 1; i <= 3; i++)
                {
                    // Stars 1 to starCount are shown, so a LevelStar of 2 lights star-1 and star-2
                    // only.
                    enable.Find("star/star-" + i).gameObject.SetActive(i <= starCount);
                }
                levelText.gameObject.SetActive(true);
            }
            else if (levelNo == currentLevel)
            {
                disable.gameObject.SetActive(false);
                enable.gameObject.SetActive(true);
                enable.GetComponent<Image>().sprite = lastUnlockLevelSprite;
                levelText.GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
                for (int i = 1; i <= 3; i++)
                {
                    enable.Find("star/star-" + i).gameObject.SetActive(false);
                }
                levelText.gameObject.SetActive(true);
                // The particle moves only when the current level's button is found, so a
                // currentLevel past totalLevels leaves it where it was.
                SetCurrentLevelParticle(level);
            }
            else
            {
                disable.gameObject.SetActive(true);
                for (int i = 1; i <= 3; i++)
                {
                    enable.Find("star/star-" + i).gameObject.SetActive(false);
                }
                enable.gameObject.SetActive(false);
                levelText.GetComponent<Outline>().effectColor = LockedLevelButtonStroke;
            }
        }
    }

    /// <summary>
    /// The particle sits 50 units above the level. It stays hidden while an unlock is pending, so
    /// the unlock effect can show first.
    /// </summary>
    public void SetCurrentLevelParticle(Transform currentLevel)
    {
        if (CurrentLevelParticle != null && currentLevel != null)
        {
            // Example: a level at (120, -300) puts the particle at (120, -250).
            CurrentLevelParticle.localPosition = new Vector3(currentLevel.localPosition.x, currentLevel.localPosition.y + 50, currentLevel.localPosition.z);
            // This reads EpisodeScreenManager.instance, so the episode screen manager must exist
            // before the map is painted.
            CurrentLevelParticle.gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
        }
    }
}
