/*
 * Blinks an Image while the component is enabled, hiding it for half a second and then showing it
 * for half a second, with each coroutine starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BlinkImage : MonoBehaviour {
    public Image imgBlink;
	
	void OnEnable () {
        StartCoroutine(StartBlinking());
	}

    IEnumerator StartBlinking()
    {
        yield return new WaitForSeconds(0.5f);
        imgBlink.enabled = false;
        yield return new WaitForSeconds(0.5f);
        imgBlink.enabled = true;
        StartCoroutine(StartBlinking());
    }
}
