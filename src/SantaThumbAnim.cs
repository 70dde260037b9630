/*
 * Makes a thumb bob down and up for one second, then rest for two seconds, repeating while
 * enabled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SantaThumbAnim : MonoBehaviour {

    Vector3 pos;

    void Start () {
        // OnEnable runs before Start on first activation, but the coroutine's initial one-second
        // wait lets pos be captured first.
        pos = transform.localPosition;
    }
	
	void Update () {
		
	}

    void OnEnable()
    {
        StartCoroutine("thumbAnim");
    }

    void OnDisable()
    {
        
    }

    IEnumerator thumbAnim()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            transform.DOBlendableMoveBy(new Vector3(0, -0.05f, 0), 0.25f).SetLoops(-1, LoopType.Yoyo);
            yield return new WaitForSeconds(1);
            // Killing the looping tween and restoring pos stops the bob from drifting.
            transform.DOKill();
            transform.localPosition = pos;
            yield return new WaitForSeconds(2);
        }
    }
}
