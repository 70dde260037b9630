/*
 * Animates a star container by shrinking its active star children, showing the container, then
 * growing each active star in turn with a DOTween scale tween. Depending on the running special
 * theme and the episode type, each star also spawns particle effects, tournament star flyers and
 * sounds. The caller must start the coroutine, and it ends one second after the last star. The
 * button handlers forward level, next and previous presses to EpisodeScreen, except that a reward
 * button under a special theme opens a tournament or special-event screen instead.
 */
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EpisodeStarAnim : MonoBehaviour
{
	public AudioClip starAnim;
    public Transform StarParticle
    {
        get { return starParticle; }
    }
    [SerializeField] Transform starParticle;

    /// <summary>
    /// Expects children named star-1 to star-3, and inactive stars are skipped. Each of the three
    /// must exist, because the result of Find is used without a null check.
    /// </summary>
    public IEnumerator StartStarAnimation(Transform _containerStar)
    {
        _containerStar.localScale = Vector3.one;
        for (int i = 1; i <= 3; i++)
        {

            if (_containerStar.Find("star-"+i).gameObject.activeSelf)
            {
                _containerStar.Find("star-" + i).localScale = Vector3.zero;
            }
        }

        // The container is shown only after the active stars are set to zero scale, so the stars
        // grow from nothing instead of appearing at full size.
        _containerStar.gameObject.SetActive(true);

        for (int i = 1; i <= 3; i++)
        {

            if (_containerStar.Find("star-" + i).gameObject.activeSelf)
            {
                _containerStar.Find("star-" + i).transform.DOScale(Vector3.one, 0.35f);
                // Waits for half of the 0.35 s tween, so the stars overlap: star 2 starts at 0.175
                // s while star 1 is still growing.
                yield return new WaitForSeconds(0.175f);

                // Every star gets a particle when no special theme runs or the episode is special;
                // otherwise only the first star gets one.
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || i == 1 ||
                   EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                {
                    GameObject effect = Instantiate(starParticle.gameObject);
                    effect.transform.SetParent(_containerStar.Find("star-" + i));
                    RectTransform rect = effect.GetComponent<RectTransform>();

                    rect.localPosition = new Vector3(0, 0, -1);
                    rect.anchoredPosition = new Vector3(0, 0);
                    rect.localScale = Vector3.one;
                    effect.gameObject.SetActive(true);

                    // Flyers appear only when no special theme runs and the star tournament has
                    // time left. Each flyer starts at the particle's world position with z set to
                    // -1 and at zero scale, then moves toward the tournament container.
                    if(UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty &&
                       Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime>0)
                    {
                        GameObject starTournament = Instantiate(EpisodeScreenManager.instance.StarAnimationPrefab);
                        starTournament.transform.SetParent(EpisodeScreenManager.instance.transform);

                        Vector3 _position = effect.transform.position;
                        _position.z = -1;
                        starTournament.transform.position = _position;

                        rect = starTournament.GetComponent<RectTransform>();
                        rect.localScale = Vector3.zero;
                        bool IsFirstStar = false;
                        if (i == 1)
                        {
                            IsFirstStar = true;
                        }

                       starTournament.GetComponent<SlerpTournamentStar>().startAnimation(starTournament.transform.position, EpisodeScreenManager.instance.starTournamentContainer.transform.position,
                                                                                            1f, 1f, i, IsFirstStar);


                    }

                }

                if (AudioManager.isSoundEnabled)
                {
					// Under a special theme in a normal episode, only the first star plays the
					// event check-mark sound; in every other case each star plays starAnim.
					if(UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
					{
						if(i == 1)
						EpisodeScreenManager.instance.transform.audio_playOneShot(
							EpisodeScreenManager.instance.EventCheckMarkLevelAudio);
					}
					else{
						EpisodeScreenManager.instance.transform.audio_playOneShot(starAnim);
					}
                }
            }
        }

        // The coroutine stays alive one more second after the last star, so a caller that yields
        // on it waits that long.
        yield return new WaitForSeconds(1f);
    }

    public void OnLevelButtonPressed(Transform levelButton)
    {
        // A reward button needs a running special theme and enabled input. If none of the inner
        // cases match, the press does nothing.
        if (levelButton.name == "RewardButton" &&
        UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty&&InputController.canInput)
        {

            if (Singleton<TournamentManager>.Instance.IsTournamentLevelRunning == true)
            {
                Singleton<UIAudioController>.Instance.OnButtonTap(levelButton, ButtonTypes.None, true);
                Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay();
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
                {
                    Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("LevelTournament_5_Rewards");
                }
                else
                {
                    Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("LevelTournament_10_Rewards");
                }
            }
            else if(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                Singleton<UIAudioController>.Instance.OnButtonTap(levelButton, ButtonTypes.None, true);
                Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay();
                Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("SpecialEvent_Episode_Start");
            }
        }
        else if (levelButton != null && levelButton.childCount > 0
            && levelButton.Find("Level-Content") != null
            && levelButton.Find("Level-Content/enable") != null
            && levelButton.Find("Level-Content/enable").gameObject.activeInHierarchy)
        {
			EpisodeScreen.instance.OnLevelButtonPressed(levelButton);

        }
    }

    public void OnNextButtonPressed(Transform ClickedButton)
    {
        EpisodeScreen.instance.OnNextbuttonPressed(ClickedButton);
    }

    public void OnPreviousButtonPressed(Transform ClickedButton)
    {
        EpisodeScreen.instance.OnPreviousbuttonPressed(ClickedButton);
    }

}
