/*
 * Runs a prize wheel screen. On enable it chooses the free or paid wheel, draws a weighted result
 * and starts spinning. A stop press lets the wheel settle on that result, then spawns the reward
 * screen and, after a free spin, starts a cooldown. The result is fixed before the wheel moves:
 * ReadDailySpinData sets ResultPower, zvalue and _time, and the steady tween's update callback
 * reads them once isSpinStop is set. The PlayerPrefs key PaidSpinEndTime is written here and
 * deleted by Spin_Timer, and it decides whether the next visit is free.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class SpinScreen : MonoBehaviour
{

    public Transform MainSpin, CloseBtn;
    Transform StopBtn, ActiveSpin;
    float tempRotate;
    float inRotate  = -3;
    /// <summary>
    /// Set by a stop press. The steady tween's update callback clears it once the wheel enters a
    /// landing window, so the final tween starts only once.
    /// </summary>
    bool isSpinStop = false;
    bool isSpinStart = false;
    /// <summary>
    /// Winning slot index drawn in ReadDailySpinData. It is also the name of the wheel child that
    /// holds the reward text.
    /// </summary>
    int ResultPower = 0;
    /// <summary>
    /// Extra rotation in degrees for the result: 45 per slot after the first, with slot 1 taking a
    /// full 360.
    /// </summary>
    float zvalue = 0;
    /// <summary>
    /// Weighted pool of slot indexes, refilled and then emptied by each ReadDailySpinData call.
    /// </summary>
    List<int> DailySpinPower_lst;
    public AnimationCurve SmoothSpinWheel; 
    /// <summary>
    /// Coin price of a paid spin, replaced from remote config on every enable.
    /// </summary>
    int coinsforSpin = 10;
    bool isFreeSpin;
    /// <summary>
    /// True once the reward screen has been spawned. OnDisable uses it to choose between resuming
    /// play and reopening the rescue screen.
    /// </summary>
    bool isSpinRewardClamed;
    /// <summary>
    /// Seconds added to the final tween's 4-second base. ReadDailySpinData sets it to zvalue/90,
    /// and the landing window then adjusts it.
    /// </summary>
    float _time = 0;
    /// <summary>
    /// Set when the coin shop replaces this screen, so OnDisable does not reopen the rescue screen.
    /// </summary>
    bool isOpenShopScreen = false;

    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.spin_screen.ToString());
        coinsforSpin = FirebaseController.remoteConfig.spin_purchase_coin;
        // With no cooldown key the spin is free, and the blue wheel and free stop button are
        // shown. Otherwise the pink wheel and paid button are shown, with the price on both button
        // states.
        if (!PlayerPrefs.HasKey("PaidSpinEndTime"))
        {
            ActiveSpin = MainSpin.Find("BlueSpin");
            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("PinkSpin").gameObject.SetActive(false);
            StopBtn = MainSpin.parent.Find("btn-FreeStop");
            StopBtn.gameObject.SetActive(true);
            MainSpin.parent.Find("btn-PaidStop").gameObject.SetActive(false);
            isFreeSpin = true;
        }
        else
        {
            ActiveSpin = MainSpin.Find("PinkSpin");
            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("BlueSpin").gameObject.SetActive(false);
            StopBtn = MainSpin.parent.Find("btn-PaidStop");
            StopBtn.Find("Gray_Stop/Reward-Panel/Text").GetComponent<Text>().text = coinsforSpin.ToString();
            StopBtn.Find("Green-Stop/Reward-Panel/Text").GetComponent<Text>().text = coinsforSpin.ToString();
            StopBtn.gameObject.SetActive(true);
            MainSpin.parent.Find("btn-FreeStop").gameObject.SetActive(false);
            transform.Find("btn-gems").gameObject.SetActive(true);
            isFreeSpin = false;
        }

        DailySpinPower_lst = new List<int>();

        // Each pair is slot-weight. A player who has never finished a spin gets the single pair
        // 6-100, so the draw always returns slot 6.
        if (PlayerPrefs.HasKey("FisrtSpin"))
        {
            if (isFreeSpin) { StartCoroutine(ReadDailySpinData("1-12/2-13/3-13/4-10/5-12/6-15/7-13/8-12")); }
            else { StartCoroutine(ReadDailySpinData("1-2/2-30/3-1/4-10/5-1/6-25/7-1/8-30")); }
        }
        else
        {
            StartCoroutine(ReadDailySpinData("6-100"));
        }

        MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(false);
        MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(true);
        if (GamePlay.instance != null)
        {
            // Hides the board blocks behind the wheel; OnDisable shows them again.
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(false);
        }
        // Stop stays gray until the first loop of the steady spin completes in OnStartSpin.
        SetStopButtonStatus(false);
        // StartCoroutine runs ReadDailySpinData up to its first yield, so the result is already
        // set when the wheel starts half a second later.
        Invoke("OnStartSpin", 0.5f);
    }

    void OnDisable()
    {
        GameUIController.Instance.isSidePanelOpen = false;
        if (GamePlay.instance != null)
        {
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(true);
        }

        // A claimed spin resumes the paused game as a finished rescue: game-over and level-result
        // flags are cleared, music fades back in and hints restart.
        if (isSpinRewardClamed)
        {
            GamePlayUI.instance.HasWatchedVideoInRescue = true;
            GamePlayUI.instance.doShowTournamentRescue = true;
            GameProcess.instance.isRescueUsed = true;
            GameProcess.instance.isRescueUsedCount++;
            GamePlayUI.instance.OnGameRescueFinished(true);
            GamePlay.instance.gameOver = false;
            GamePlay.instance.gameComplete = false;
            GamePlay.instance.askedOnce = false;
            GamePlay.instance.sugerCrushComplete = false;
            GameProcess.instance.levelResultCalled = false;
            GamePlayUI.instance.isGamePaused = false;
            if(AudioManager.isMusicEnabled)
            {
                GamePlayUI.instance.gameplayBG.Play();
                GamePlayUI.instance.gameplayBG.DOFade(1f, 1f);
            }
            GamePlayUI.instance.ShowPowerPanel(0f);
            GamePlayUI.instance.ShowPauseButton();
            MatchIndicator.instance.StopHint();
            MatchIndicator.instance.StartHint();
        }
        else if(!isOpenShopScreen)
        {
            // not watched spin , need to open rescue screen again
            Singleton<InputController>.Instance.DisableInputForDelay(.5f);
            GamePlayUI.instance.OpenRescueScreen();
        }
    }

    void OnStartSpin()
    {
        MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(true);
        MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(false);

        // Halves the physics step while spinning. Each completion path of the final tween sets it
        // back to 0.02.
        Time.fixedDeltaTime = 0.01f;

        int LoopCnt = 0;

        // First phase is a 1.5-second ease-in turn to -90 degrees, so the wheel speeds up before
        // the steady spin.
        ActiveSpin.DORotate(new Vector3(0, 0, -90), 1.5f, RotateMode.FastBeyond360).
        SetLoops(1, LoopType.Incremental).SetId("Spin1Rot").SetEase(Ease.InQuad)
        .OnComplete(() =>
        {
            Vector3 rt = ActiveSpin.eulerAngles;

            // The steady phase targets 180 degrees behind the current angle. With incremental
            // endless loops, the wheel keeps turning 180 degrees per second.
            rt = new Vector3(0, 0, rt.z - 180);
            DotsParticle(0.5f);

            ActiveSpin.DORotate(rt, 1, RotateMode.FastBeyond360).SetId("spin").
            SetLoops(-1, LoopType.Incremental).SetId("Spin2Rot").SetEase(Ease.Linear).OnUpdate(() =>
            {

                // Checked every frame of the steady spin. Until the angle falls into one of four
                // 20-degree windows nothing else happens, and lights and input stay off while
                // waiting.
                if (isSpinStop)
                {
                    MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(false);
                    MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(true);
                    InputController.Instance.DisableInput();
                    Vector3 ot = ActiveSpin.eulerAngles;

                    // In every window the target is, modulo 360, (angle minus window start) minus
                    // 15 minus zvalue, so the landing depends only on ResultPower. For example,
                    // z=10 with zvalue 225 gives c=-365 and a target of -590.
                    if ((ot.z > 0) && (ot.z < 20))
                    {
                        isSpinStop = false;
                        float c = ot.z - 180 - 15 - 180;
                        // This window travels farthest (375 degrees plus zvalue) and gains two
                        // seconds. The others add -1, 0 and +1 for travel of 105, 195 and 285
                        // degrees, about one second per 90 degrees, matching _time.
                        _time = _time + 2f;

                        ot = new Vector3(0, 0, c - zvalue);

                        DotsParticle(1f);
                        ActiveSpin.DORotate(ot, 4 + _time, RotateMode.FastBeyond360).SetId("Spin3Rot").SetLoops(1, LoopType.Incremental).
                            SetEase(SmoothSpinWheel).OnStart(() =>
                            {
                                DOTween.Kill("spin");
                            })
                            .OnComplete(() =>
                            {
                                Time.fixedDeltaTime = 0.02f;
                                // OpenRewardScreen also kills the spin tweens by id.
                                StartCoroutine(OpenRewardScreen());
                            });
                    }
                    else if ((ot.z > 90) && (ot.z < 110))
                    {
                        isSpinStop = false;
                        
                        float d = ot.z - 180 - 15 + 90;
                        _time = _time -1f;
                        ot = new Vector3(0, 0, d - zvalue);
                        DotsParticle(1f);
                        ActiveSpin.DORotate(ot, 4 + _time, RotateMode.FastBeyond360).SetId("Spin3Rot").SetLoops(1, LoopType.Incremental).
                            SetEase(SmoothSpinWheel).OnStart(() =>
                            {
                                DOTween.Kill("spin");
                            })
                            .OnComplete(() =>
                            {
                                Time.fixedDeltaTime = 0.02f;
                                StartCoroutine(OpenRewardScreen());
                            });
                    }
                    else if ((ot.z > 180) && (ot.z < 200))
                    {
                        isSpinStop = false;
                        
                        float e = ot.z - 180 - 15;
                        ot = new Vector3(0, 0, e - zvalue);
                        DotsParticle(1f);
                        ActiveSpin.DORotate(ot, 4 +_time, RotateMode.FastBeyond360).SetId("Spin3Rot").SetLoops(1, LoopType.Incremental).
                            SetEase(SmoothSpinWheel).OnStart(() =>
                            {
                                DOTween.Kill("spin");
                            })
                            .OnComplete(() =>
                            {
                                Time.fixedDeltaTime = 0.02f;
                                StartCoroutine(OpenRewardScreen());
                            });
                    }
                    else if ((ot.z > 270) && (ot.z < 290))
                    {
                        isSpinStop = false;
                        
                        float f = ot.z - 180 - 15 - 90;
                        _time = _time + 1f;
                        ot = new Vector3(0, 0, f - zvalue);

                        DotsParticle(1f);
                        ActiveSpin.DORotate(ot, 4 + _time, RotateMode.FastBeyond360).SetId("Spin3Rot").SetLoops(1, LoopType.Incremental).
                            SetEase(SmoothSpinWheel).OnStart(() =>
                            {
                                DOTween.Kill("spin");
                            })
                            .OnComplete(() =>
                            {
                                Time.fixedDeltaTime = 0.02f;
                                StartCoroutine(OpenRewardScreen());
                            });
                    }
                }
            })
            .OnStepComplete(() =>
            {
                // Counts completed 180-degree loops. After the first one the stop button turns
                // green and input is restored if it is still off.
                LoopCnt++;
                if (LoopCnt == 1)
                {
                    SetStopButtonStatus(true);
                }

                if (!InputController.canInput && LoopCnt == 1)
                {
                    InputController.Instance.EnableInput();
                }
            });
        });
    }

    /// <summary>
    /// Restarts the particle under each child Dots/1 to Dots/8 with the given duration. The system
    /// is stopped before main.duration is set, because Unity refuses that change while a system
    /// plays.
    /// </summary>
    void DotsParticle(float def = 1f)
    {
        for (int i = 1; i < 9; i++)
        {
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(false);
            ParticleSystem ps1 = ActiveSpin.Find("Dots/" + i).GetChild(0).GetComponent<ParticleSystem>();
            ps1.Stop();
            var main = ps1.main;
            main.duration = def;
            ps1.Play();
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ends the spin and shows the reward. Its only yield is at the end, so the whole body runs at
    /// once when started.
    /// </summary>
    IEnumerator OpenRewardScreen()
    {

        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");

        Singleton<InputController>.Instance.EnableInput();

        GameObject Spin_Reward = Singleton<StackManager>.Instance.SpawnUIScreen("Spin_Reward", false, true);
        // The reward screen reads its amount from its tag: the slot's reward text with its first
        // character removed.
        Spin_Reward.tag = ActiveSpin.Find(ResultPower + "/Reward/Text").GetComponent<Text>().text.Remove(0, 1);
        isSpinRewardClamed = true;
        // Marks the first spin as done, so later visits use the full weighted tables.
        if (!PlayerPrefs.HasKey("FisrtSpin"))
        {
            PlayerPrefs.SetInt("FisrtSpin", 1);
        }

        // After a free spin, the cooldown end is stored as a UTC string and Spin_Timer counts down
        // the same span in seconds; spin_timer 6 gives 21600.
        if (!PlayerPrefs.HasKey("PaidSpinEndTime") && isFreeSpin)
        {
            System.DateTime currentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
            System.DateTime TimerEnd = currentTime;
            int timer = FirebaseController.remoteConfig.spin_timer;
            TimerEnd = TimerEnd.AddHours(timer);
            PlayerPrefs.SetString("PaidSpinEndTime", TimerEnd.ToString());
            var secondDiff = TimerEnd - currentTime;
            Spin_Timer.Instance.SpinTimer = secondDiff.TotalSeconds;
            Spin_Timer.Instance.StartSpinTimer();
        }
        yield return null;
    }

    public void OnStopButtonPressed()
    {
        // play button tap sound
        if (InputController.canInput)
        {
            if (!isSpinStop)
            {
                // The half-second input block and the isSpinStop check keep a second tap from
                // acting before the wheel settles.
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();
                GameUIController.Instance.isSidePanelOpen = true;
                if (isFreeSpin)
                {
                    // A free spin stops at once. Close is grayed and stop disabled, so the spin
                    // must finish.
                    isSpinStop = true;
                    CloseBtn.GetComponent<Image>().enabled = false;
                    CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
                    SetStopButtonStatus(false);
                }
                else
                {
                    CheckForCoinValue();
                }
            }
        }
    }

    public void OnCloseButtunPressed()
    {
        //play button tap sound
        Singleton<UIAudioController>.Instance.PlayButtonTapSound();

        // Killing the tweens without completing them keeps their callbacks from opening the reward
        // screen after this screen closes.
        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");
        Invoke("OnClose", .3f);
    }

    public void OnPlayOnBtnPressed()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(1f);
            Invoke("OnClose", .5f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Shows either the gray or the green child of the active stop button.
    /// </summary>
    void SetStopButtonStatus(bool isActive)
    {
        if (isActive)
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(false);
            StopBtn.Find("Green-Stop").gameObject.SetActive(true);
        }
        else
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(true);
            StopBtn.Find("Green-Stop").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Parses slot-weight pairs split by '/', adds each slot index weight times, then shuffles and
    /// draws ResultPower. For example, "1-2/2-30" puts two 1s and thirty 2s in the pool. A pair
    /// without '-' or with a non-number throws.
    /// </summary>
    IEnumerator ReadDailySpinData(string SpinData)
    {   
        if (DailySpinPower_lst != null)
        {
            DailySpinPower_lst.Clear();
        }
        else
        {
            DailySpinPower_lst = new List<int>();
        }

        string[] value = SpinData.Split('/');
        for (int i = 0; i < value.Length; i++)
        {
            string[] temp = value[i].Split('-');
            for (int j = 0; j < int.Parse(temp[1]); j++)
            {
                DailySpinPower_lst.Add(int.Parse(temp[0]));
            }
        }

        ShuffleGenericList(DailySpinPower_lst);

        ResultPower = DailySpinPower_lst[Random.Range(0, DailySpinPower_lst.Count - 1)];

        Debug.LogError("Here......Power Value : " + ResultPower);

        // Slot N sits (N-1)*45 degrees round the wheel. Slot 1 gives 0, which becomes a full turn
        // so the final tween still travels; slot 6 gives 225 and a _time of 2.5.
        zvalue = (ResultPower - 1) * 45;

        if (zvalue == 0)
        {
            zvalue = 360;
        }

        _time = (4 * zvalue) / 360;

        yield return new WaitForSeconds(0.05f);

        // Only ResultPower and the values derived from it outlive the draw.
        DailySpinPower_lst.Clear();
    }

    /// <summary>
    /// Shuffles in place. Walking n down from the last index, each position swaps with a random
    /// index at or after it; an empty list is left as it is.
    /// </summary>
    void ShuffleGenericList<MyList>(List<MyList> list)
    {
        System.Random rng = new System.Random();

        int n = list.Count;

        MyList _item;

        while (n >= 1)
        {
            n--;
            int k = rng.Next(n, list.Count);
            _item = list[k];
            list[k] = list[n];
            list[n] = _item;
        }
    }

    /// <summary>
    /// Turns off common sync and shows the no-internet message.
    /// </summary>
    void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// Charges a paid spin. With enough coins it deducts them, logs the spend and stops the wheel
    /// like a free spin. Otherwise it pops this screen, opens the coin shop and destroys itself.
    /// </summary>
    void CheckForCoinValue()
    {
        if (UserProfile.CoinBalance >= coinsforSpin)
        {
            isSpinStop = true;
            UserProfile.DeductCoins(coinsforSpin, true);
            UserProfile.UpdateCoinBalance();
            CloseBtn.GetComponent<Image>().enabled = false;
            CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
            SetStopButtonStatus(false);

            FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Spin, coinsforSpin);
        }
        else
        {
            Singleton<StackManager>.Instance.PopScreeen();
            // Set before Destroy, so the OnDisable that Destroy triggers skips reopening the
            // rescue screen.
            isOpenShopScreen = true;
            Singleton<StackManager>.Instance.OpenCoinShopScreen("SpinScreen");
            Destroy(this.gameObject);
        }
    }
}
