/*
 * Shows trophy-tournament progress as a vertical bar with bronze, silver and gold markers, plus
 * the power rewards for each tier. OnEnable reads the new trophy status from
 * TrophyTournamentManager. It then draws the bar at the previously stored TrophyStatusCount and
 * fills the reward rows. Start compares the two values and animates the bar up, empties it, or
 * leaves it as it is. Reaching status 1, 3 or 5 plays that trophy's animation and pushes the
 * Trophy_Reward screen, which reads the TrophyStatusCount written here. Closing the screen resets
 * the manager's entry flags and hands control back to EpisodeScreenManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class TrophyTournamentScreen : MonoBehaviour
{
    public Transform greenBar;
    public Transform Bronge_Trophy, Silver_Trophy, Gold_Trophy;
    public Transform PowerContent;
    public Transform BarFillParticle, BarEmptyParticle;
    public Transform Bronge, Silver, Gold;
    public Text MainButton;
    /// <summary>
    /// New trophy status fetched in OnEnable. It stays 0 when the player has not unlocked past
    /// level 20, and Start treats that as a reset.
    /// </summary>
    private int status;

    [Header("Trophy Rush Sound")]
    public AudioClip TR_Barfill;
    public AudioClip TR_BarEmpty;
    public AudioClip TR_TrophyCollect;
    public AudioClip IntroSound;
    /// <summary>
    /// Set when a stored loss-popup flag is 0. The bar is then left unanimated and Start returns at
    /// once.
    /// </summary>
    private bool isLossScreen;

    private void OnEnable()
    {
        // Writing 1 consumes the flag, so the loss variant appears only once for each stored 0.
        if (PlayerPrefs.HasKey("TrophyLoassPopup") && PlayerPrefs.GetInt("TrophyLoassPopup") == 0)
        {
            isLossScreen = true;
            PlayerPrefs.SetInt("TrophyLoassPopup", 1);
        }
        // The intro sound plays only when the flag is missing or 0, and the flag is then set to 1.
        if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup") == 0)
        {
            transform.audio_playOneShot(IntroSound);
            PlayerPrefs.SetInt("TrophyTournamentPopup", 1);
        }
        if (EpisodeScreen.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null)
        {
            MainButton.setTextWithID("txtContinue");
        }
        else
        {
            MainButton.setTextWithID("ok");
        }
        if (!isLossScreen)
        {
            if (UserProfile.LastUnlokedLevel > 20)
            {
                status = Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus();
            }
            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);
            // Draws the old count first, so Start can animate from it to the new status.
            SetDefaultTrophyBarFill(Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount);
            SetPowerOnScreen();
        }
        else
        {
            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // Clears the entry flags so the next opening is not treated as coming from the episode
        // screen or the boost path.
        EpisodeScreen.instance.isTrophyBtnPressed = false;
        Singleton<TrophyTournamentManager>.Instance.isfromEpisodeScreen = false;
        Singleton<TrophyTournamentManager>.Instance.isOpenBoostScreen = false;
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }

    /// <summary>
    /// Unity runs Start once, after the first OnEnable, so the grow or empty animation only plays
    /// the first time this component is enabled.
    /// </summary>
    private void Start()
    {
        if (isLossScreen) return;

        if (status > Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount)
        {
            StartCoroutine("GreenBarAnim");
        }
        else if (status == 0 && status != Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount)
        {
            InputController.Instance.DisableInputForDelay(3f);
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = 0;
            BarEmptyParticle.gameObject.SetActive(true);
            BarFillParticle.transform.localPosition = new Vector3(0, -133, 0);
            greenBar.GetComponent<Image>().DOFillAmount(0f, 1f).SetEase(Ease.OutSine).SetDelay(2);
            BarEmptyParticle.DOLocalMoveY(-133, 1f).SetEase(Ease.OutSine).SetDelay(2).OnComplete(delegate
            {
                BarEmptyParticle.gameObject.SetActive(false);
            }).OnStart(delegate
            {
                this.transform.audio_playOneShot(TR_BarEmpty);
            });
        }
    }

    private IEnumerator GreenBarAnim()
    {
        float pos = status;
        if (status > 0)
        {
            InputController.Instance.DisableInputForDelay(2f);
            // Fill fraction per status: 1 gives 0.1, and each further step adds 0.225. So 2 gives
            // 0.325, 3 gives 0.55, 4 gives 0.775 and 5 gives 1.0.
            pos = (status == 1) ? 0.1f : 0.225f * (((float)status) - 1) + 0.1f;
            yield return new WaitForSeconds(0.75f);
            // Stored before the tween so that Trophy_Reward, spawned when the fill ends, reads the
            // new count.
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = status;
            BarFillParticle.gameObject.SetActive(true);
            // Maps the fill fraction onto the bar's local range -133..133 so the particle tracks
            // the fill edge. For status 3, 0.55 gives y ≈ 13.3.
            var barY = Mathf.Lerp(-133, 133, pos);
            this.transform.audio_playOneShot(TR_Barfill);
            greenBar.GetComponent<Image>().DOFillAmount(pos, 0.75f).SetEase(Ease.OutSine).OnComplete(delegate
            {
                // Only statuses 1, 3 and 5 mark a trophy tier; 2 and 4 just fill the bar.
                if (status == 1)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Bronge.GetComponent<DOTweenAnimation>().DOPlayById("bronze");
                    var _particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    _particle.position = new Vector3(Bronge.position.x, Bronge.position.y, -5);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(1));
                }
                else if (status == 3)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Silver.GetComponent<DOTweenAnimation>().DOPlayById("silver");
                    var _particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    _particle.position = new Vector3(Silver.position.x, Silver.position.y, -5);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(3));
                }
                else if (status == 5)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Gold.GetComponent<DOTweenAnimation>().DOPlayById("gold");
                    var _particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    _particle.position = new Vector3(Gold.position.x, Gold.position.y, -5);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(5));
                }
            });
            BarFillParticle.GetComponent<RectTransform>().DOLocalMoveY(barY, 0.75f).SetEase(Ease.OutSine).OnComplete(delegate
            {
                BarFillParticle.gameObject.SetActive(false);
            });
        }
    }

    private void SetDefaultTrophyBarFill(int _barAmount)
    {
        if (_barAmount > 0)
        {
            // Uses the same fraction formula as GreenBarAnim, so the static bar and the animated
            // one end at the same height.
            float pos = _barAmount == 1 ? 0.1f : 0.225f * (((float)_barAmount) - 1) + 0.1f;
            var barY = Mathf.Lerp(-133, 133, pos);
            BarFillParticle.transform.localPosition = new Vector3(0, barY, 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, barY, 0);
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = _barAmount;
            greenBar.GetComponent<Image>().fillAmount = pos;
        }
        else
        {
            BarFillParticle.transform.localPosition = new Vector3(0, -133, 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, -133, 0);
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = 0;
            greenBar.GetComponent<Image>().fillAmount = 0f;
        }
    }

    public void OnCloseButtonPressed()
    {
        // Taps are ignored while input is locked. The 0.5-second lock stops a double tap from
        // popping two screens.
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    public void OnOKButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.PlayButtonTapSound();
            StackManager.Instance.OnBackButtonPressed(true);
            // After popping this screen, returns to the flow that opened it. From the episode
            // screen this opens the boost screen or the next queued popup. If the trophy button
            // was pressed, it also makes the last unlocked level current and opens the boost
            // screen.
            if (EpisodeScreenManager.instance != null && Singleton<TrophyTournamentManager>.Instance.isfromEpisodeScreen)
            {
                if (Singleton<TrophyTournamentManager>.Instance.isOpenBoostScreen)
                {
                    EpisodeScreenManager.instance.OnCallBoostEnable();
                }
                else
                {
                    EpisodeScreenManager.instance.CallOtherPopupCodeFromTrophy();
                }
            }
            if (EpisodeScreenManager.instance != null && EpisodeScreen.instance.isTrophyBtnPressed)
            {
                UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
                EpisodeScreenManager.instance.OnCallBoostEnable();
            }
        }
    }

    private void SetPowerOnScreen()
    {
        //set default power on screen to inactive
        for (int i = 0; i < 3; i++)
        {
            var t = PowerContent.GetChild(i);
            for (int j = 0; j < 3; j++)
            {
                t.GetChild(j).gameObject.SetActive(false);
            }
        }

        var List = Singleton<TrophyTournamentManager>.Instance.CurrentTournamentDetails.reward;
        for (int i = 0; i < 3; i++)
        {
            var rewards = List[i];
            // Descending Id order makes the last matched entry the one with the lowest Id, and
            // that entry's "Line" child is hidden below.
            rewards = rewards.OrderByDescending(p => p.Id).ToList();
            var PowerContentcontent = PowerContent.GetChild(i);
            Transform t = null;
            foreach(var item in rewards)
            {
                Transform temp;
                // Each reward's display child is named by its numeric Id; rewards without such a
                // child are skipped.
                temp = PowerContentcontent.Find(((int)item.Id).ToString());
                if(temp != null)
                {
                temp.gameObject.SetActive(true);
                temp.Find("img-Power").GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "x" + item.Value.ToString();
                t = temp.Find("Line");
                }
            }
                t.gameObject.SetActive(false);
        }
    }

    private IEnumerator SpawnTrophyPowersClaimUIScreen(int Status)
    {
        // Locks input for 1 second and waits 0.5 seconds so the trophy animation starts before the
        // reward screen is pushed on top.
        InputController.Instance.DisableInputForDelay(1f);
        yield return new WaitForSeconds(0.5f);
        StackManager.Instance.SpawnUIScreen("Trophy_Reward", false, true);
    }
}
