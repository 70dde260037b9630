using UnityEngine;

/// <summary>
/// The gift event's start popup, shown once per event: opening it clears the controller's start
/// flag, so the map places the boxes from now on, and closing it drops them onto the map.
/// </summary>
public class LevelGiftEventStart : LevelGiftEventClose
{
	void OnEnable()
	{
		Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
		doAnimateBoxes = true;
	}
}
