/*
 * Keeps either the portrait or the landscape child active to match the screen orientation reported
 * by OrientationDetector. It subscribes while enabled and unsubscribes when disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Power_Active_sky : MonoBehaviour
{
    public GameObject portraitObj, LandscapeObj;

    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        // Applying the current orientation right away covers changes that happened while this
        // object was disabled.
        OrientationDetector_OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    IEnumerator ChangeOrientation(ScreenOrientation obj)
    {

        // After a 0.2s wait, the root and the chosen child have their scale reset to one, and the
        // root is re-centered on x and y.
        yield return new WaitForSeconds(0.2f);
       
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);

        if (obj == ScreenOrientation.Portrait)
        {
            portraitObj.SetActive(true);
            LandscapeObj.SetActive(false);
            portraitObj.transform.localScale = Vector3.one;
        }
        else
        {
            LandscapeObj.SetActive(true);
            portraitObj.SetActive(false);
            LandscapeObj.transform.localScale = Vector3.one;
        }

    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        StartCoroutine("ChangeOrientation", obj);
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
