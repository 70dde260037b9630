using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The picture of each reward type, shown by the reward popups.
/// </summary>
[CreateAssetMenu(menuName = "GPScriptables/RewardImagesScriptable", fileName = "RewardImagesScriptable")]
public class RewardImagesScriptable : ScriptableObject
{
    public List<RewardImageDetails> rewardImages = new List<RewardImageDetails>();

    [System.Serializable]
    public class RewardImageDetails
    {
        public GameRewardType rewardType;
        public Sprite rewardImage;
    }
}
