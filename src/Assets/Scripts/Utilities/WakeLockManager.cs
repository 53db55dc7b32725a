/*
 * Keeps the screen from sleeping while gyroscope controls are selected and play is active, and
 * hands sleep back to the system setting whenever play pauses, the app pauses or quits, or the
 * component is destroyed. Message bus system events drive the same two methods, registered in
 * Start and removed in OnDestroy.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.Controls;

namespace Assets.Scripts.Utilities
{
    public class WakeLockManager : MonoBehaviour
    {
        void Start()
        {
            this.LockIfGyro();
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        void OnDestroy()
        {
            this.RestoreSystemWake();
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        // Pausing and restoring focus seems to be redundant
        void OnApplicationPause(bool isPaused)
        {
            if(isPaused == true)
            {
                this.RestoreSystemWake();
            }
            else
            {
                this.LockIfGyro();
            }
        }

        void OnApplicationQuit()
        {
            this.RestoreSystemWake();
        }

        private void ProcessSystemEvents(Message msg)
        {
            if(msg is PauseMessage)
            {
                if((msg as PauseMessage).StartPause)
                {
                    this.RestoreSystemWake();
                }
                else
                {
                    this.LockIfGyro();
                }
            }
            else if(msg is UpdateChoreographyMessage)
            {
                // Receipt of this message releases the lock, like a pause.
                this.RestoreSystemWake();
            }
            else if(msg is ContinueMessage)
            {
                // A false WillContinue leaves the lock as it is.
                if((msg as ContinueMessage).WillContinue)
                {
                    this.LockIfGyro();
                }
            }
            else if(msg is RetryMessage)
            {
                this.LockIfGyro();
            }
        }

        private void LockIfGyro()
        {
            // Other control types change nothing, so this never releases a lock; only
            // RestoreSystemWake does.
            if(SystemState.Instance.SelectedControlType == InputType.GYROSCOPIC)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }

        /// <summary>
        /// Can run many times in a row; the check skips redundant assignments.
        /// </summary>
        private void RestoreSystemWake()
        {
            if(Screen.sleepTimeout != SleepTimeout.SystemSetting)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
    }
}
