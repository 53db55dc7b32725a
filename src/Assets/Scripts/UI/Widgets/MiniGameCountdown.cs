/*
 * Counts down to a target time set through SetTime, rewriting a tk2d text as HH:MM:SS each frame
 * until then, and publishes one MiniGameUnlockedMessage on the message bus when the time is
 * reached. SetTime rearms both the display and the one-shot message, so calling it again restarts
 * the cycle with a new target.
 */
using System;
using UnityEngine;

using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Widgets
{
    public class MiniGameCountdown : MonoBehaviour
    {
        [SerializeField] private tk2dTextMesh display;

        private DateTime targetTime;
        private bool displayOn;
        /// <summary>
        /// Starts true so nothing is published before SetTime has been called.
        /// </summary>
        private bool messageFired = true;

        void Update()
        {
            if(displayOn == true)
            {
                DateTime now = DateTime.Now;
                if(now.CompareTo(targetTime) >= 0 && messageFired == false)
                {
                    FireFinishMessage();
                }
                else if(now.CompareTo(targetTime) < 0)
                {
                    // Once the target passes, only the one-shot message path runs and the text
                    // keeps its last value.
                    UpdateDisplay(targetTime - DateTime.Now);
                }
            }
        }

        private void FireFinishMessage()
        {
            this.messageFired = true;
            MessageBus.Instance.PublishMessage(new MiniGameUnlockedMessage());
        }

        private void UpdateDisplay(TimeSpan span)
        {
            string hourInfo = FormatTimeField(span.Hours);
            string minuteInfo = FormatTimeField(span.Minutes);
            string secondInfo = FormatTimeField(span.Seconds);
            string finalDisplay = hourInfo + ":" + minuteInfo + ":" + secondInfo;

            if(display.text != finalDisplay)
            {
                display.text = finalDisplay;
            }
        }

        public void SetTime(DateTime time)
        {
            this.targetTime = time;
            this.messageFired = false;
            this.displayOn = true;
        }

        /// <summary>
        /// Pads to two digits: 7 gives 07, 42 gives 42.
        /// </summary>
        private static string FormatTimeField(int amount)
        {
            string result = string.Empty;
            if(amount == 0)
            {
                result = "00";
            }
            else if(amount < 10)
            {
                result = "0" + amount.ToString();
            }
            else
            {
                result = amount.ToString();
            }

            return result;
        }
    }
}
