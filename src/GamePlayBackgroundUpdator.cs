/*
 * Picks the background sprite from the current episode and shows it if the sprite exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayBackgroundUpdator : MonoBehaviour {

    public Image imgBackground;

    void OnEnable()
    {
        // Episode numbers above 10 wrap into 1–10. Example: level 166 with 15 levels per episode
        // gives 12, which becomes 2.
        int backgroundId = (UserProfile.CurrentLevel - 1) / (UserProfile.EpisodeTotalLevels) + 1;

        if (backgroundId > 10)
        {
            backgroundId = backgroundId % 10;
            if (backgroundId == 0)
            {
                backgroundId = 10;
            }
        }

        if (imgBackground != null && Resources.Load<Sprite>("Map-" + backgroundId + "/pice") != null)
        {
            imgBackground.sprite = Resources.Load<Sprite>("Map-" + backgroundId + "/pice");
        }
    }
}
