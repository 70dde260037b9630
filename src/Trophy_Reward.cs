/*
 * Presents the reward popup for the trophy tier just reached. OnEnable picks the title text and
 * crown from TrophyStatusCount and maps the tier's rewards onto up to four power-icon slots. After
 * 0.5 seconds it starts the crown animation, ray effect, particles and a three-clip sound
 * sequence. The number of mapped rewards, powerCnt, chooses both which slots are filled and which
 * Animator trigger plays, so the Animator needs triggers "power_1" to "power_4". The OK button
 * pops the screen and tells TrophyTournamentManager to remove its progress screen.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;
public class Trophy_Reward : MonoBehaviour
{
    public Transform MainContent;
    public Text textRewad;
    public Transform Backparticle, BackRay;
    public Transform Crown_pop;
    public Sprite power_0, power_1, power_2, power_3;
    public AudioClip Trophy_appear_1, Trophy_Open_And_Power_Display, mouth_watering_Crowd_Cheer_Yay;

    /// <summary>
    /// Count of rewards that have a known icon. StartAnimation reads it to pick the "power_N"
    /// trigger.
    /// </summary>
    private int powerCnt;

    private void OnEnable()
    {
        // Input stays locked for 1.71 seconds, which covers the 0.5-second start delay and most of
        // the sound sequence.
        InputController.Instance.DisableInputForDelay(1.71f);
        var status = Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount;
        // Counts 1–2 are bronze, 3–4 silver and above 4 gold. A count of 0 or less leaves the text
        // unchanged.
        if (status == 1 || status == 2)
        {
            textRewad.setTextWithID("txt_CR_BonzeReward");
        }
        else if (status == 3 || status == 4)
        {
            textRewad.setTextWithID("txt_CR_SilverReward");
        }
        else if (status > 4)
        {
            textRewad.setTextWithID("txt_CR_GoldReward");
        }
        setTrophy(status);
        SetPowerContent();
        Invoke("StartAnimation", 0.5f);
    }

    /// <summary>
    /// Crown children are named "1", "2" and "3", and exactly one is shown in both the front and
    /// back layers. Below 3 shows "1", 3 or 4 shows "2", and above 4 shows "3".
    /// </summary>
    private void setTrophy(int t_no)
    {
        Transform _crownback = Crown_pop.Find("crown_parent").Find("crown_back");
        Transform _crowntop = Crown_pop.Find("crown_parent").Find("crown");

        if (t_no < 3)
        {
            for (int i = 1; i < 4; i++)
            {
                if (i == 1)
                {
                    _crowntop.Find("1").gameObject.SetActive(true);
                    _crownback.Find("1").gameObject.SetActive(true);
                }
                else
                {
                    _crowntop.Find(i.ToString()).gameObject.SetActive(false);
                    _crownback.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
        else if (t_no < 5)
        {
            for (int i = 1; i < 4; i++)
            {
                if (i == 2)
                {
                    _crowntop.Find("2").gameObject.SetActive(true);
                    _crownback.Find("2").gameObject.SetActive(true);
                }
                else
                {
                    _crowntop.Find(i.ToString()).gameObject.SetActive(false);
                    _crownback.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
        else if (t_no > 4)
        {
            for (int i = 1; i < 4; i++)
            {
                if (i == 3)
                {
                    _crowntop.Find("3").gameObject.SetActive(true);
                    _crownback.Find("3").gameObject.SetActive(true);
                }
                else
                {
                    _crowntop.Find(i.ToString()).gameObject.SetActive(false);
                    _crownback.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
    }

    private void SetPowerContent()
    {
        var List = Singleton<TrophyTournamentManager>.Instance.CurrentTournamentDetails.reward;
        var totalTrophies = Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount;
        var Trophy_Status = Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(true);
        // Reward tiers are indexed from zero, while GetCurrentTrophyNO counts from one.
        var rewards = List[Trophy_Status - 1];

        // Converts reward types to sprite indices 0–3 for power_0..power_3. Any other reward type
        // gets no icon and does not count toward powerCnt.
        List<int> PowerCalc = new List<int>();
        foreach (var item in rewards)
        {
            if (item.Id == GameRewardType.MovesPlus)
            {
                PowerCalc.Add(0);
            }
            else if (item.Id == GameRewardType.Rainbow)
            {
                PowerCalc.Add(1);
            }
            else if (item.Id == GameRewardType.Bomb)
            {
                PowerCalc.Add(2);
            }
            else if (item.Id == GameRewardType.HorizontalStripe)
            {
                PowerCalc.Add(3);
            }
        }

        powerCnt = PowerCalc.Count;

        // All four slots are hidden first, so with zero or more than four mapped rewards no icon
        // shows.
        Crown_pop.Find("crown_parent").Find("power").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_1").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_2").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_3").gameObject.SetActive(false);

        // Slot layout by count: one reward goes to power_2, and two use power_1 and power_2. Three
        // put the third reward in "power". Four put the third in power_3 and the fourth in
        // "power".
        if (powerCnt == 1)
        {
            SetPowerSprite("power_2", PowerCalc[0]);
        }
        else if (powerCnt == 2)
        {
            SetPowerSprite("power_1", PowerCalc[0]);
            SetPowerSprite("power_2", PowerCalc[1]);
        }
        else if (powerCnt == 3)
        {
            SetPowerSprite("power", PowerCalc[2]);
            SetPowerSprite("power_1", PowerCalc[0]);
            SetPowerSprite("power_2", PowerCalc[1]);
        }
        else if (powerCnt == 4)
        {
            SetPowerSprite("power", PowerCalc[3]);
            SetPowerSprite("power_1", PowerCalc[0]);
            SetPowerSprite("power_2", PowerCalc[1]);
            SetPowerSprite("power_3", PowerCalc[2]);
        }
    }

    private void StartAnimation()
    {
        Crown_pop.gameObject.SetActive(true);
        // The ray starts transparent at zero scale, then fades in and grows to half size over 0.3
        // seconds.
        BackRay.transform.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        BackRay.localScale = Vector2.zero;
        BackRay.gameObject.SetActive(true);
        BackRay.transform.GetComponent<Image>().DOFade(1, 0.3f);
        BackRay.DOScale(new Vector2(0.5f, 0.5f), 0.3f);
        Crown_pop.GetComponent<Animator>().SetTrigger("power_" + powerCnt);

        particleOn();
        StartCoroutine("TrophyplaySound");
    }

    private void SetPowerSprite(string power, int id)
    {
        if (id == 0)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_0;
        }
        else if (id == 1)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_1;
        }
        else if (id == 2)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_2;
        }
        else if (id == 3)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_3;
        }
        // Runs for any id and resizes the image to whatever sprite it already holds, even when id
        // matched no case.
        Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().SetNativeSize();
    }

    private void particleOn()
    {
        Backparticle.gameObject.SetActive(true);
    }

    public void OnOKButtonPressed()
    {
        if (InputController.canInput)
        {
            UIAudioController.Instance.PlayButtonTapSound();
            InputController.Instance.DisableInputForDelay(1f);
            // Pops this screen first, then lets the manager remove the trophy progress screen.
            OnClose();
            Singleton<TrophyTournamentManager>.Instance.TrophyProgressRemoveScreen();
        }
    }

    private IEnumerator TrophyplaySound()
    {
        // Three clips play 0.6 seconds apart: appear, open, then cheer.
        transform.audio_playOneShot(Trophy_appear_1);
        yield return new WaitForSeconds(0.6f);
        transform.audio_playOneShot(Trophy_Open_And_Power_Display);
        yield return new WaitForSeconds(0.6f);
        transform.audio_playOneShot(mouth_watering_Crowd_Cheer_Yay);
    }

    private void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    private void OnDisable()
    {
    }
}
