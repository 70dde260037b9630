/*
 * On start, locks screen orientation and asks StackManager to spawn the "Enable3DTouch" screen;
 * FinishThisHelp has an empty body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class Help3DTouch : MonoBehaviour
{
    IEnumerator Start()
    {
        OrientationDetector.Instance.LockOrientation(true);       
        StackManager.Instance.SpawnUIScreen("Enable3DTouch",false,true);
        yield return 0;
    }
   
    public void FinishThisHelp()
    {
    }
}
