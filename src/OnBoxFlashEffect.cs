/*
 * Fades this sprite's alpha from 0 to 1 over Delay, then back to 0 over Delay.
 */
using DG.Tweening;
using UnityEngine;

public class OnBoxFlashEffect : MonoBehaviour
{
    public float Delay = 0.3f;

    public void StartAnimation(){
        DOTween.To((newVal) =>
         {
             this.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, newVal);
         }, 0f, 1, Delay);

        // endAnimation fades using the current Delay, then resets it to 0.3, so a changed Delay
        // lasts only one flash.
        Invoke("endAnimation",Delay);
    }
    private void endAnimation()
    {
        DOTween.To((newVal) =>
                {
                    this.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, newVal);

                }, 1, 0f,Delay);
        Delay = .3f;

    }
}
