using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own cross-promotion banners (spot ads) on the map. The banners of the promoted
/// games are downloaded by the server code; once they are, FillSpotAdListData picks the game to
/// show: the first game of the priority list that is not installed on the device.
/// </summary>
public class SpotAdsManager : Singleton<SpotAdsManager>
{
    /// <summary>
    /// Set when the banner images are loaded and can be shown.
    /// </summary>
    public bool IsBannerDownloaded = false;

    /// <summary>
    /// Index in UserProfile.SpotAdPriorityList of the game to show; -1 when none.
    /// </summary>
    public int DisplaySpotAdIndex = -1;

    public void init()
    {
        IsBannerDownloaded = false;
        DisplaySpotAdIndex = -1;
    }

    public void FillSpotAdListData()
    {
        DisplaySpotAdIndex = -1;
        List<OtherGamesBanner> priorityList = UserProfile.SpotAdPriorityList;
        if (priorityList == null)
            return;

        for (int i = 0; i < priorityList.Count; i++)
        {
            if (!UserProfile.instance.CheckForAppInstalled(priorityList[i].PackageName))
            {
                DisplaySpotAdIndex = i;
                return;
            }
        }
    }
}
