// Stand-in for the UnbiasedTime plugin (a device clock that the player cannot move by changing the
// system time): here it is the device's own clock, which a test may move forward with
// TestAdvance (a stand-in member, not the plugin's) until EngineLoop.Reset.
using System;

public class UnbiasedTime
{
    private static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnbiasedTime();
            }
            return instance;
        }
    }

    internal static TimeSpan s_Advance;

    public DateTime Now()
    {
        return DateTime.Now + s_Advance;
    }

    /// <summary>Test hook: moves the clock forward by the given time, as time spent away would.</summary>
    public static void TestAdvance(TimeSpan time)
    {
        s_Advance += time;
    }
}
