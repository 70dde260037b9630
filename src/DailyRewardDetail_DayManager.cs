/*
 * Plain data holders that pair a reward day number with a list of power rewards, each holding a
 * power ID and a count.
 */
using System.Collections.Generic;

public class DailyRewardDetail_DayManager
{
    public int RewardDay;
    public List<PowerRewardData> powerRewardData = new List<PowerRewardData>();

    public DailyRewardDetail_DayManager(int _RewardDay, List<PowerRewardData> _powerRewardData)
    {
        RewardDay = _RewardDay;
        // Keeps the caller's list itself rather than a copy, replacing the default empty list, and
        // a null argument stays null.
        powerRewardData = _powerRewardData;
    }
}


public class PowerRewardData
{
    public int powerID;
    public int powerRewardCount;

    public PowerRewardData(int _powerID, int _powerRewardCount)
    {
        powerID = _powerID;
        powerRewardCount = _powerRewardCount;
    }
}
