/*
 * Shows the spin reward, taking its amount from the GameObject tag that SpinScreen sets right
 * after spawning. A cloned reward label is handed to GamePlay.SpinRewardAnim when the screen is
 * disabled. The clone is built on the Play On tap or, if the screen closes another way, in
 * OnDisable itself. Outside gameplay the clone is destroyed instead.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class Spin_Reward : MonoBehaviour
{

    public Text RewardMovesText;
    public AudioClip SpinReward;
    Transform Reward;
    bool isClickOnPlayOn;

    private void OnEnable()
    {
        transform.audio_playOneShot(SpinReward);

        // Delayed so that the tag, assigned after SpawnUIScreen returns, is set by the time it is
        // read.
        Invoke("SetMovesCount", 0.05f);
    }

    void SetMovesCount()
    {
        RewardMovesText.text = "+" + gameObject.tag;

        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.BlackBG.gameObject.SetActive(true);
            GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0f, 0f, -4.8f);
            GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
        }
    }

    public void OnPlayOnClick()
    {
        // play button tap sound
        if (InputController.canInput)
        {
            // disable input
            Singleton<InputController>.Instance.DisableInput();

            Singleton<UIAudioController>.Instance.PlayButtonTapSound();

            isClickOnPlayOn = true;
            SetRewardAnim();

            // Removes this screen and the spin screen beneath it, then pushes this one back. The
            // later back press then closes it while the spin screen plays its exit transition.
            Singleton<StackManager>.Instance.PopScreeen();
            GameObject Spin = Singleton<StackManager>.Instance.PopScreeen();
            Singleton<StackManager>.Instance.PushScreen(gameObject);

            Spin.transform.GetComponent<WindowTransition>().OnWindowDespawn();
            Invoke("OnClose", .3f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void SetRewardAnim()
    {
        // Clones the label's parent under this screen's parent with its own sorting canvas, so it
        // draws above other UI and carries the amount in its tag.
        Reward = Instantiate(RewardMovesText.transform.parent);
        Reward.SetParent(transform.parent);
        Reward.localScale = Vector3.one;
        Reward.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 50f, -3f);
        Reward.gameObject.AddComponent<Canvas>().overrideSorting = true;
        Reward.gameObject.GetComponent<Canvas>().sortingLayerName = "particle";
        Reward.gameObject.GetComponent<Canvas>().sortingOrder = 4;
        Reward.gameObject.name = "AddMoves";
        Reward.gameObject.tag = gameObject.tag;
    }

    void OnDisable()
    {
        if (GamePlay.instance != null)
        {
            if (isClickOnPlayOn)
            {
                GamePlay.instance.SpinRewardAnim(Reward);
            }
            else
            {
                SetRewardAnim();

                // disable input
                Singleton<InputController>.Instance.DisableInputForDelay(1f);
                GamePlay.instance.SpinRewardAnim(Reward);
            }
        }
        else
        {
            Destroy(Reward.gameObject);
        }

    }
}
