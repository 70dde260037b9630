using UnityEngine;

/// <summary>
/// Local notifications: the game schedules reminders (lives full, daily reward, day 3/7/14,
/// tournament) when it goes to the background, and learns which one the player tapped to come
/// back. Scheduling is handed to the device through the Android bridge; the notification that
/// opened the game arrives as the launch intent's "rewardData" extra, whose fields are separated
/// by '|' with the notification id second.
/// </summary>
public class NotificationController : Singleton<NotificationController>
{
    private const string NotificationPluginClass = "com.unity3d.player.LocalNotification";

    private string rewardData = string.Empty;

    /// <summary>
    /// Clears the reminders left from the last time in the background; the game schedules them
    /// again when it goes back.
    /// </summary>
    public void InitNotification()
    {
        new AndroidJavaClass(NotificationPluginClass).CallStatic<bool>("cancelAll");
    }

    /// <summary>
    /// Schedules a reminder delaySeconds from now. A reminder with the same id replaces the
    /// earlier one on the device.
    /// </summary>
    public void setNotification(float delaySeconds, string title, string message, string notificationId, string soundFlag, string category, bool doVibrate = true)
    {
        new AndroidJavaClass(NotificationPluginClass).CallStatic<bool>("schedule", (long)(delaySeconds * 1000), title, message, notificationId, soundFlag, category, doVibrate);
    }

    /// <summary>
    /// Reads the data of the notification that brought the game to the front, if any.
    /// </summary>
    public void checkStartedFromNotification()
    {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        if (activity == null)
            return;
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        if (intent == null)
            return;
        string data = intent.Call<string>("getStringExtra", "rewardData");
        if (!string.IsNullOrEmpty(data))
        {
            rewardData = data;
            intent.Call<AndroidJavaObject>("removeExtra", "rewardData");
        }
    }

    /// <summary>
    /// The data of the notification the player came back through, once; empty when none.
    /// </summary>
    public string getRewardData()
    {
        string data = rewardData;
        rewardData = string.Empty;
        return data;
    }
}
