using System;
using UnityEngine;

namespace LannoLin.Controllers
{
    /// <summary>
    /// App-wide touch lock. Screens read canInput before acting on a tap and lock it for a short
    /// time so a double tap cannot act twice. The Android back key is turned into
    /// OnBackButtonPressedEvent, which the screen stack listens to.
    /// </summary>
    public class InputController : Singleton<InputController>
    {
        public static bool canInput = true;

        /// <summary>
        /// Set while a server request runs that the back button must not interrupt.
        /// </summary>
        public static bool isLoading = false;

        public static event Action<bool> OnBackButtonPressedEvent;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (OnBackButtonPressedEvent != null)
                    OnBackButtonPressedEvent(false);
            }
        }

        public void EnableInput()
        {
            canInput = true;
        }

        /// <summary>
        /// Locks input until EnableInput is called; a pending timed unlock is dropped so it cannot
        /// open the lock early.
        /// </summary>
        public void DisableInput()
        {
            CancelInvoke("EnableInput");
            canInput = false;
        }

        /// <summary>
        /// Locks input and opens it again after the delay. A later call restarts the delay, so the
        /// lock lasts until the latest call's delay has passed.
        /// </summary>
        public void DisableInputForDelay(float delay = 0.5f)
        {
            canInput = false;
            CancelInvoke("EnableInput");
            Invoke("EnableInput", delay);
        }
    }
}
