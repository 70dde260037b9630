using UnityEngine;

/// <summary>
/// Counts the level gift event down in whole seconds to the event's server end time, subtracting
/// time spent paused or unfocused; at zero the event ends and the gifts not yet won are lost.
/// </summary>
public class LevelGiftEventTimerController : CountdownTimer<LevelGiftEventTimerController>
{
    protected override void OnTimeUp()
    {
        LevelGiftEventController.Instance.CallOnGiftTimerComplete();
    }
}
