/*
 * Login reward popup. One second after enabling, the title gets the reward text and the
 * MainContent tween "Down" plays; five seconds later "Up" plays. A second after that the object
 * deactivates itself, so the next activation runs the whole sequence again.
 */
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 show popup for successful login
 */
public class GoogleLoginSuccessful : MonoBehaviour
{

    public Text titleText;
    public string RewardValue = "10";

    private void OnEnable()
    {
        Invoke("ShowRewardPopup", 1.0f);
    }

    private void ShowRewardPopup()
    {
        titleText.setFormattedTextWithID("txt_googleReward", new TextFormation("###", "10"));
        transform.Find("MainContent").GetComponent<DOTweenAnimation>().DORestartById("Down");
        StartCoroutine("RemoveRewardPopup");
    }

    IEnumerator RemoveRewardPopup()
    {
        yield return new WaitForSeconds(5.0f);
        transform.Find("MainContent").GetComponent<DOTweenAnimation>().DORestartById("Up");
        yield return new WaitForSeconds(1f);
        RewardValue = "10";
        gameObject.SetActive(false);
        

    }
}
