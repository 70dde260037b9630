/*
 * Mirrors the Trophy_Timer countdown into the Text on this object while enabled, resetting it to
 * 00:00:00 on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class Trophy_TimerText : MonoBehaviour
{
    private Text txtTimer_Repeat;

    private void OnEnable()
    {
        Trophy_Timer.onTrophyTournamentTimerUpdateText += new System.Action<string>(TrophyTimer_OnUpdateEvent);
        txtTimer_Repeat = transform.GetComponent<Text>();
        if (txtTimer_Repeat == null)
        {
            txtTimer_Repeat = GetComponent<Text>();
        }
        txtTimer_Repeat.text = "00:00:00";
    }

    private void TrophyTimer_OnUpdateEvent(string obj)
    {
        txtTimer_Repeat.text = obj;
    }

    private void OnDisable()
    {
        // A new delegate for the same instance and method compares equal, so this removes the
        // handler added in OnEnable.
        Trophy_Timer.onTrophyTournamentTimerUpdateText -= new System.Action<string>(TrophyTimer_OnUpdateEvent);
    }
}
