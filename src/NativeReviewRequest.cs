using UnityEngine;
using UnityEngine.UI;

public class NativeReviewRequest
{
    public static void RequestReview()
    {
#if UNITY_IOS
#if !UNITY_EDITOR
        if (UnityEngine.iOS.Device.generation >= UnityEngine.iOS.DeviceGeneration.iPhone4)
        {
            UnityEngine.iOS.Device.RequestStoreReview();
            return;
        }
        #endif
         #endif
    }
}
