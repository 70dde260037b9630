/*
 * Plays a short hand tap hint, swapping between two sprites, then hides its object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CageModeHandHelp : MonoBehaviour
{

    public Sprite hand_1;
    public Sprite hand_2;
    Image img_hand;
    /// <summary>
    /// Never reset, so after the first enable plays two cycles, later enables play one.
    /// </summary>
    int count;


    void OnEnable()
    {
        img_hand = GetComponent<Image>();
        StartCoroutine("StarthandAnimation");
    }

    /// <summary>
    /// Each pass waits 2 s, then shows hand_2 for 0.3 s.
    /// </summary>
    IEnumerator StarthandAnimation()
    {
        count++;
        yield return new WaitForSeconds(2f);
        img_hand.sprite = hand_2;
        yield return new WaitForSeconds(0.3f);
        img_hand.sprite = hand_1;
        if (count < 2)
        {
            StartCoroutine("StarthandAnimation");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
