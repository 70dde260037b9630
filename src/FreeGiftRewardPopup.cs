/*
 * Plays the free gift reward popup. It marks the gift as given, credits the coins once in Start,
 * and runs a timed coroutine that opens the gift, plays a blast sound and flies a stream of coin
 * images to the coin counter. Input stays locked for most of that animation. The ok button pops
 * the screen, and disabling it notifies the episode screen.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using LannoLin.Controllers;
public class FreeGiftRewardPopup : MonoBehaviour
{

    [SerializeField]
    private Transform btn_coins;
    [SerializeField]
    private Transform img_coin;
    [SerializeField]
    private Transform spawnposition_coin;
    [SerializeField]
    private Animator giftanimator;
    [SerializeField]
    private AudioClip coincollectSound;
    [SerializeField]
    private AudioClip giftblastSound;
    [SerializeField]
    private Text txt_coins;
	int coinsToAdd = 20;

    void OnEnable()
    {
        // Records that the free coins have been given, using the value 2.
        PlayerPrefs.SetInt("FreeCoinsGiven", 2);
        // The coroutine spends 2.6 seconds before the first coin starts, so 4.5 seconds covers the
        // wait and most of the coin stream.
        InputController.Instance.DisableInputForDelay(4.5f);
        StartCoroutine("StartCoinAnimation");
    }

    void Start()
    {
		// OnEnable runs before Start, and Start runs once per component, so re-enabling the same
		// popup does not credit the coins again.
		UserProfile.AddCoins (coinsToAdd, true, "Free");
        // Shows the literal "20" rather than reading coinsToAdd.
        txt_coins.setFormattedTextWithID("txt_coins_TB",new TextFormation("###","20"));
    }

    /// <summary>
    /// On ok pressed
    /// </summary>
    /// <param name="clickedButton"></param>
    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Starts the coin animation.
    /// </summary>
    /// <returns>The coin animation.</returns>
    public IEnumerator StartCoinAnimation()
    {
        yield return new WaitForSeconds(.8f);
        giftanimator.enabled = true;
        yield return new WaitForSeconds(.3f);
        transform.audio_playOneShot(giftblastSound);
        yield return new WaitForSeconds(1.5f);
        int currentbalance = UserProfile.CoinBalance;
        Text cointxt = transform.Find("btn-coins/Text-coins").GetComponent<Text>();
        // Steps by 2 from the balance up to balance plus 20 inclusive, which spawns 11 coins for
        // the default coinsToAdd.
        for (int i = currentbalance; i <= currentbalance + coinsToAdd; i += 2)
        {
            GameObject g = GameObject.Instantiate(img_coin.gameObject) as GameObject;
            g.transform.SetParent(img_coin.parent);
            g.transform.localScale = Vector3.one;
            g.transform.position = spawnposition_coin.position;
            g.gameObject.SetActive(true);
            // Each coin moves to the coin icon over 0.5 seconds, plays the collect sound on
            // arrival and then destroys its own copy.
            g.transform.DOMove(btn_coins.Find("Image-coins").transform.position, 0.5f).OnComplete(() =>
            {
                transform.audio_playOneShot(coincollectSound);
                Destroy(g);
            });
            // Staggers the coins by 0.05 seconds so they arrive one after another.
            yield return new WaitForSeconds(0.05f);
        }
    }
    void OnDisable()
    {
		// Lets the episode screen continue once the popup closes.
		EpisodeScreenManager.instance.OnFreeCoinsPopupClose ();
    }
}
