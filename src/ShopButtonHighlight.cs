/*
 * Repeatedly plays a squash-and-stretch punch on each listed shop button. On enable it resets
 * every button's scale and starts a coroutine. After one second, the coroutine disables each
 * button's Animator, punches and rescales the button, and re-enables the Animator when the rescale
 * finishes. Buttons are staggered by 0.2s; after two more seconds the coroutine restarts itself,
 * until OnDisable stops it by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using DG.Tweening;

public class ShopButtonHighlight : MonoBehaviour
{

    public List<GameObject> shopButton = new List<GameObject>();


    void OnEnable()
    {
        if (shopButton.Count > 0)
        {
            foreach (GameObject go in shopButton)
            {
                go.transform.localScale = Vector3.one;
            }
        }
            

        StartCoroutine("StartButtonAnimation");
        if (UserProfile.GetTotalInAppCount() >= 1 && PlayerPrefs.GetInt("ShopScreenType", 0) == 1)
        {
            // This reordering changes the stagger order, and it takes effect because the coroutine
            // is still in its first one-second wait.
            shopButton = shopButton.OrderByDescending(f => f.transform.parent.name).ToList();
        }
    }

    IEnumerator StartButtonAnimation()
    {
        yield return new WaitForSeconds(1.0f);

        if (shopButton.Count > 0)
        {
            foreach (GameObject go in shopButton)
            {
                go.GetComponent<Animator>().enabled = false;
                go.transform.DOPunchScale(new Vector3(-0.15f, 0.2f, 0), 0.8f, 10, 1);
                go.transform.DOScale(Vector3.one, 0.1f).OnComplete(() => onButtonAnimationComplete(go));
                yield return new WaitForSeconds(0.2f);

            }
        }
        yield return new WaitForSeconds(2.0f);
        StartCoroutine("StartButtonAnimation");
    }

    //it restarts the enter animation for shop button after the scale reset is done.
    void onButtonAnimationComplete(GameObject button)
    {
        button.GetComponent<Animator>().enabled = true;
    }

    void OnDisable()
    {
        StopCoroutine("StartButtonAnimation");
    }
}
