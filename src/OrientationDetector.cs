using System;
using UnityEngine;

/// <summary>
/// Follows the screen's orientation and tells the screens when it turns. While a tutorial holds
/// the lock, turns are not reported, so the positions it chose for the current orientation stay
/// valid; the change is reported once the lock is released.
/// </summary>
public class OrientationDetector : Singleton<OrientationDetector>
{
    public ScreenOrientation currentOrientation = ScreenOrientation.Portrait;

    public static event Action<ScreenOrientation> OnOrientationChanged;

    private bool isOrientationLocked = false;
    private bool isScreenPinned = false;
    private ScreenOrientation orientationBeforePin = ScreenOrientation.Portrait;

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
    /// Holds the reported orientation. With lockScroll the screen itself is also kept in its
    /// current orientation until UnlockOrientation.
    /// </summary>
    public void LockOrientation(bool lockScroll = false)
    {
        isOrientationLocked = true;
        if (lockScroll && !isScreenPinned)
        {
            orientationBeforePin = Screen.orientation;
            Screen.orientation = currentOrientation;
            isScreenPinned = true;
        }
    }

    public void UnlockOrientation(bool lockScroll = false)
    {
        if (lockScroll && isScreenPinned)
        {
            Screen.orientation = orientationBeforePin;
            isScreenPinned = false;
        }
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
