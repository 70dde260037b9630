/*
 * Applies one of two stored RectTransform layouts, portrait or landscape, to this UI element, and
 * applies it again on every OrientationDetector change. Anchors are set in both layouts. Offsets,
 * pivot, anchored position and size are set only when their flags are on. An object named
 * Power-Container gets a fixed position 0.6 s after being enabled, and its position flag is turned
 * on at that point and turned off again on disable.
 */
using UnityEngine;

public class CustomAnchorSetter : MonoBehaviour
{
    public bool doUpdatePosition;
    public bool doUpdateOffset;
    public bool doUpdatePivot;
    public bool doUpdateSizeDelta;
	[Header ("Portrait Settings")]
    public Vector2 Anchor_min_P;
    public Vector2 Anchor_max_P;
    public Vector2 Pivot_P;
    public Vector2 Position_P;
    public Vector2 size_P;
	
	[Header ("Landscape Settings")]
    public Vector2 Anchor_min_L;
    public Vector2 Anchor_max_L;
    public Vector2 Pivot_L;
    public Vector2 Position_L;
    public Vector2 size_L;

    RectTransform currentRect;

    public Vector2 offsetMax_P = Vector2.zero;
    public Vector2 offsetMin_P = Vector2.zero;

    public Vector2 offsetMax_L = Vector2.zero;
    public Vector2 offsetMin_L = Vector2.zero;
    void OnEnable()
    {
        // Cached before the first layout is applied, since OnOrientationChange writes through it;
        // the as-cast gives null on a non-UI transform.
        currentRect = transform as RectTransform;

        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        OnOrientationChange();
        Invoke("CheckForPowerPanel", 0.6f);
    }

    /// <summary>
    /// Sets a fixed Power-Container position for the current orientation, e.g. (30, -250) in
    /// Portrait. It then turns on doUpdatePosition, so later orientation changes move it to
    /// Position_P or Position_L.
    /// </summary>
    void CheckForPowerPanel()
    {
        if (transform.name == "Power-Container")
        {
            if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
            {
                ((RectTransform)transform).anchoredPosition = new Vector2(30, -250);
            }
            else
            {
                ((RectTransform)transform).anchoredPosition = new Vector2(200, -30);
            }
            doUpdatePosition = true;
        }

    }

    void OnOrientationChange()
    {
        ScreenOrientation currentOrientation = OrientationDetector.Instance.currentOrientation;
        // Only LandscapeLeft selects the landscape set; Portrait and every other value use the
        // portrait set.
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            currentRect.anchorMax = Anchor_max_L;
            currentRect.anchorMin = Anchor_min_L;
            // Offsets are written after the anchors because offsetMin and offsetMax are measured
            // from the anchor points.
            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_L;
                currentRect.offsetMin = offsetMin_L;
            }

            if (doUpdatePivot)
                currentRect.pivot = Pivot_L;
            if (doUpdatePosition)
            {
                currentRect.anchoredPosition = Position_L;
            }
            if (doUpdateSizeDelta)
                currentRect.sizeDelta = size_L;
        }
        else
        {
            currentRect.anchorMax = Anchor_max_P;
            currentRect.anchorMin = Anchor_min_P;
            if (doUpdateOffset)
            {
                currentRect.offsetMax = offsetMax_P;
                currentRect.offsetMin = offsetMin_P;
            }
            if (doUpdatePivot)
                currentRect.pivot = Pivot_P;
            if (doUpdatePosition)
                currentRect.anchoredPosition = Position_P;
            if (doUpdateSizeDelta)
                currentRect.sizeDelta = size_P;
        }
    }

    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        OnOrientationChange();
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        // Clearing the flag means the next enable applies layouts without position until
        // CheckForPowerPanel runs again.
        if (transform.name == "Power-Container")
        {
            doUpdatePosition = false;
        }
    }
}
