using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The gift event's winner popup, shown after a box is won. Claiming credits the rewards of each
/// box won since the last claim (its part of LevelGiftEventController.GiftEventRewards) once, and
/// closes the popup.
/// </summary>
public class LevelGiftEventWinner : LevelGiftEventClose
{
	public void OnClaimPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			LevelGiftEventController controller = Singleton<LevelGiftEventController>.Instance;
			string[] boxRewards = controller.GiftEventRewards.Split('|');
			foreach (LevelGiftEventRewards gift in controller.lstWonGifts)
			{
				int box = (int)gift.GiftType - 1;
				if (box < boxRewards.Length)
				{
					foreach (RewardDetails reward in Singleton<DataBaseManager>.Instance.GetRewardsList(boxRewards[box].Split(',')))
					{
						UserProfile.instance.UpdateCollectedRewards(reward.Id, reward.Value, false);
					}
				}
			}
			controller.lstWonGifts.Clear();
			PlayerPrefs.DeleteKey("GiftEventWonGifts");
			OnClosePressed(clickedButton);
		}
	}
}
