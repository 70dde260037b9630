using DG.Tweening;
using UnityEngine;

/// <summary>
/// The level map of the special-theme episode ("EpisodeScreen-Content-1-SPL"): scrolls it to a
/// level. A variant of EpisodeScrollManager for a map of one fixed section.
/// </summary>
public class EpisodeScrollManager_SpecialTheme : MonoBehaviour
{
    public static EpisodeScrollManager_SpecialTheme Instance;
    public GameObject episodeContent;
    public GameObject levelContainer;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Scrolls so the given level sits near mid-screen, clamped between the top (0) and the content
    /// height minus the 1136-unit screen, as EpisodeScrollManager.MoveEpisodeToLevel1 does. With
    /// doAnimate the content slides there in 0.5 s.
    /// </summary>
    public void MoveEpisodeToLevel(int level, bool doAnimate)
    {
        Transform levelObject = levelContainer.transform.Find("Level-" + level);
        if (levelObject == null || episodeContent == null)
        {
            return;
        }
        RectTransform contentRect = episodeContent.GetComponent<RectTransform>();
        float scale = episodeContent.transform.localScale.y;
        int ysetOnScreen = (int)levelObject.localPosition.y;
        int offset = (int)(1136 / scale);
        int scollDistance = (int)(-((ysetOnScreen - offset / 5.5f) * scale));
        if (scollDistance > 0)
            scollDistance = 0;
        else
        {
            int maxHeight = (int)((contentRect.rect.size.y) * scale - 1136);
            if (Mathf.Abs(scollDistance) > maxHeight)
            {
                scollDistance = (int)(Mathf.Sign(scollDistance) * maxHeight);
            }
        }
        if (doAnimate)
        {
            contentRect.DOAnchorPosY(scollDistance, 0.5f);
        }
        else
        {
            contentRect.anchoredPosition = new Vector2(0, scollDistance);
        }
    }
}
