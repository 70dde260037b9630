/*
 * Swaps a congratulation banner sprite at random when enabled, then plays the child DOTween
 * animations in two timed phases. OnEnable picks a sprite only while doChangeImage is set and
 * records the choice in img_name. Start restarts every child tween with id "0", waits 1.5 seconds,
 * then restarts those with id "1".
 */
using LannoLin;
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUITextAnimation : MonoBehaviour
{
    public Sprite img_Mouthwatering;
    public Sprite img_Scrumptious;
    public bool doChangeImage;
    [HideInInspector]
    public string img_name; 

    private void OnEnable()
    {
        if (doChangeImage)
        {
            // Range with int arguments excludes the upper bound, so it yields 1 to 10. Values 5
            // through 10 pick MouthWatering, which is six chances in ten.
            if (UnityEngine.Random.Range(1, 11) >= 5)
            {
                img_name = "MouthWatering";
                transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().sprite = img_Mouthwatering;
            }
            else
            {
                img_name = "Scrumptious";
                transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().sprite = img_Scrumptious;
            }
            transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().SetNativeSize();
        }
        // Cleared so that later enables keep the current sprite until doChangeImage is set again.
        doChangeImage = false;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(StartBgAnimation());
    }

    IEnumerator StartBgAnimation()
    {
        var animations = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
        foreach (var a in animations)
        {
            a.DORestartById("0");
        }
        yield return new WaitForSeconds(1.5f);

        animations = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
        foreach (var a in animations)
        {
            a.DORestartById("1");
        }
    }
}
