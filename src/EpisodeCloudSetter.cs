/*
 * Keeps two cloud images horizontally aligned with two marker transforms. They are re-aligned on
 * enable and again 0.2 s after each orientation change reported by OrientationDetector. The
 * handler is added in OnEnable and removed in OnDisable, so a disabled object gets no callbacks.
 */
using UnityEngine;

public class EpisodeCloudSetter : MonoBehaviour
{
    public Transform rightCloudPos, rightCloud;
    public Transform leftCloudPos, leftCloud;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        ChangePosition();
    }

    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // Re-aligns 0.2 s later rather than at once, so marker positions are read after the
        // orientation change.
        Invoke("ChangePosition", 0.2f);
    }

    /// <summary>
    /// Changed cloud image position as per changed screen orientation
    /// </summary>
    void ChangePosition()
    {

        // Only x is taken from the marker's anchored position; each cloud keeps its own y.
        rightCloud.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(rightCloudPos.transform.GetComponent<RectTransform>().anchoredPosition.x, rightCloud.transform.GetComponent<RectTransform>().anchoredPosition.y);
        leftCloud.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(leftCloudPos.transform.GetComponent<RectTransform>().anchoredPosition.x, leftCloud.transform.GetComponent<RectTransform>().anchoredPosition.y);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
