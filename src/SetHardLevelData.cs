using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the hard levels of the predefined episodes and adds them to
/// UserProfile.HardLevelDataFromList, which the map, the level popups and LevelReader read
/// (downloaded episodes add theirs in UpdateManager).
/// </summary>
public class SetHardLevelData : MonoBehaviour
{
    public List<int> hardLevels = new List<int>();

    /// <summary>
    /// Adds every hard level of the predefined episodes.
    /// </summary>
    public void GetLevelDetails()
    {
        AddHardLevels(1, int.MaxValue);
    }

    /// <summary>
    /// Adds the hard levels of the episode the map shows.
    /// </summary>
    public void GetEpisodeDetails()
    {
        int episode = EpisodeScreenManager.instance != null ? EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber : 1;
        int firstLevel = ((episode - 1) * UserProfile.EpisodeTotalLevels) + 1;
        AddHardLevels(firstLevel, firstLevel + UserProfile.EpisodeTotalLevels - 1);
    }

    void AddHardLevels(int firstLevel, int lastLevel)
    {
        foreach (int level in hardLevels)
        {
            if (level >= firstLevel && level <= lastLevel && !UserProfile.instance.HardLevelDataFromList.Contains(level))
            {
                UserProfile.instance.HardLevelDataFromList.Add(level);
            }
        }
    }
}
