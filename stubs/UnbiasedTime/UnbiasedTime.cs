// Stand-in for the UnbiasedTime plugin (a device clock that the player cannot move by changing the
// system time): here it is the device's own clock.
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

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
