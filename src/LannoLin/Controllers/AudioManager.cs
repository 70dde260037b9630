using System;
using UnityEngine;

namespace LannoLin.Controllers
{
    /// <summary>
    /// The player's sound, music, vibration and 3D Touch switches. initAudioStatus loads them at
    /// start; the 3D Touch choice is saved and announced through On3DTouchStatusChangedEvent.
    /// </summary>
    public static class AudioManager
    {
        public static bool isSoundEnabled = true;
        public static bool isMusicEnabled = true;
        public static bool isVibrateSupported = false;
        public static bool is3DTouchEnabled = false;
        public static bool is3DTouchAvailable = false;

        /// <summary>
        /// The device model, read once at start.
        /// </summary>
        public static string currentDevice = string.Empty;

        public static event Action<bool> OnMusicStatusChangedEvent;
        public static event Action<bool> On3DTouchStatusChangedEvent;

        public static void initAudioStatus()
        {
            isSoundEnabled = PlayerPrefs.GetInt("isSoundEnabled", 1) == 1;
            isMusicEnabled = PlayerPrefs.GetInt("isMusicEnabled", 1) == 1;
            is3DTouchAvailable = PlayerPrefs.GetInt("is3DTouchAvailable", 0) == 1;
            is3DTouchEnabled = PlayerPrefs.GetInt("is3DTouchEnabled", 0) == 1;
            currentDevice = SystemInfo.deviceModel;
            // Android phones vibrate; the other platforms this build knows do not report it.
            isVibrateSupported = Application.platform == RuntimePlatform.Android;
        }

        /// <summary>
        /// Stores the answer to the 3D Touch prompt: yes makes the option available and turns it
        /// on, no hides it.
        /// </summary>
        public static void Update3DTouchAvailableStatus(bool status)
        {
            is3DTouchAvailable = status;
            is3DTouchEnabled = status;
            PlayerPrefs.SetInt("is3DTouchAvailable", status ? 1 : 0);
            PlayerPrefs.SetInt("is3DTouchEnabled", status ? 1 : 0);
            PlayerPrefs.Save();

            if (On3DTouchStatusChangedEvent != null)
                On3DTouchStatusChangedEvent(is3DTouchEnabled);
        }

        public static void Toggle3DTouchStatus()
        {
            is3DTouchEnabled = !is3DTouchEnabled;
            PlayerPrefs.SetInt("is3DTouchEnabled", is3DTouchEnabled ? 1 : 0);
            PlayerPrefs.Save();

            if (On3DTouchStatusChangedEvent != null)
                On3DTouchStatusChangedEvent(is3DTouchEnabled);
        }
    }
}
