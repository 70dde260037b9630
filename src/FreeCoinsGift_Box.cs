/*
 * Keeps the free-coins gift box only for early players, removing it once the last unlocked level
 * is above 4. While enabled, every orientation change puts it back at anchored position (0, -20,
 * 0).
 */
using UnityEngine;

public class FreeCoinsGift_Box : MonoBehaviour
{

    void OnEnable()
    {
        if (UserProfile.LastUnlokedLevel > 4)
        {
            // Destroy takes effect at the end of the frame, so the subscription below still runs
            // and OnDisable removes it when the object goes away.
            Destroy(gameObject);
        }
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
    }

    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -20, 0);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
