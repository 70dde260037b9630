/*
 * Shows the tournament countdown in a Text. It subscribes to the timer controller's update event
 * while enabled. On enable it writes the current remaining time at once so the label is right
 * before the next event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimer : MonoBehaviour 
{
    public Text txtTimer;

    void OnEnable()
    {
        
        TournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdateEvent;
        if (txtTimer == null)
        {
            // Falls back to a Text on the same object when none is assigned.
            txtTimer = GetComponent<Text>();
        }
        double sec = Singleton<TournamentTimerController>.Instance.TournamentRemainingTime;
        // Formats the remaining time as hh:mm:ss with integer division. Example: 3725.9 s gives 1
        // hour, 125 % 3600 then / 60 gives 2 minutes, and 125 % 60 gives 5 seconds, so the text is
        // "01:02:05".
        OnTournamentTimerUpdateEvent(((int)sec / 3600).ToString("00") + ":" + ((int)(sec % 3600) / 60).ToString("00") + ":" + ((int)(sec % 3600) % 60).ToString("00"));
    }

    void OnDisable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
    }

    void OnTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }
}
