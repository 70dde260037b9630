using UnityEngine;

/// <summary>
/// Puts a popup element at its portrait or its landscape anchored position, and moves it again
/// whenever the orientation changes.
/// </summary>
public class UIPopup_Position : MonoBehaviour
{
    public Vector2 PortraitPostion;
    public Vector2 LandscapePosition;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
        HandleOnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }

    void HandleOnOrientationChanged(ScreenOrientation orientation)
    {
        if (orientation == ScreenOrientation.Portrait)
        {
            GetComponent<RectTransform>().anchoredPosition = PortraitPostion;
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = LandscapePosition;
        }
    }
}
