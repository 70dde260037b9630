using System;
using UnityEngine;

/// <summary>
/// Follows the screen's orientation and tells the screens when it turns. While a tutorial holds
/// the lock, turns are not reported, so the positions it chose for the current orientation stay
/// valid; a turn made meanwhile is reported once the lock is released.
/// </summary>
public class OrientationDetector : Singleton<OrientationDetector>
{
    public ScreenOrientation currentOrientation = ScreenOrientation.Portrait;

    public static event Action<ScreenOrientation> OnOrientationChanged;

    private bool isOrientationLocked = false;

    protected override void Awake()
    {
        base.Awake();
        currentOrientation = ReadScreenOrientation();
    }

    void Update()
    {
        if (isOrientationLocked)
            return;

        ScreenOrientation orientation = ReadScreenOrientation();
        if (orientation != currentOrientation)
        {
            currentOrientation = orientation;
            callOrientationChangedEvent();
        }
    }

    /// <summary>
    /// Holds the reported orientation until UnlockOrientation. The tutorials pass lockScroll;
    /// the lock is the same either way.
    /// </summary>
    public void LockOrientation(bool lockScroll = false)
    {
        isOrientationLocked = true;
    }

    public void UnlockOrientation(bool lockScroll = false)
    {
        isOrientationLocked = false;
    }

    /// <summary>
    /// Also called by name (Invoke) after a main screen is pushed, so its layout is refreshed.
    /// </summary>
    private void callOrientationChangedEvent()
    {
        if (OnOrientationChanged != null)
            OnOrientationChanged(currentOrientation);
    }

    private ScreenOrientation ReadScreenOrientation()
    {
        if (Screen.width > Screen.height)
        {
            return Screen.orientation == ScreenOrientation.LandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.LandscapeLeft;
        }
        return ScreenOrientation.Portrait;
    }
}
