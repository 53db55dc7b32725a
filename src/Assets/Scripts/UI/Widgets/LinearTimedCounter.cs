/*
 * Counts a shown number linearly from a start to a finish value over a given time, on real time so
 * it keeps counting while the game is paused. The count can be paused and resumed; Reset stops it
 * and shows the start value again. When the count reaches its finish value the counter publishes
 * one CounterFinishedMessage, unless the scene turns that off: the scoreboards' counters finish
 * together and must not be taken for the continue offer's countdown running out.
 */
using Assets.Scripts.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    public class LinearTimedCounter : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh display;

        [SerializeField]
        private bool publishWhenFinished = true;

        private int startValue;
        private int finishValue;
        private float countTime;
        private float elapsed;
        private bool counting;

        public void StartCounting(int start, int finish, float time)
        {
            this.startValue = start;
            this.finishValue = finish;
            this.countTime = time;
            this.elapsed = 0f;
            this.counting = true;
            this.UpdateDisplay();
        }

        public void PauseCount()
        {
            this.counting = false;
        }

        public void ResumeCount()
        {
            // A count that has already finished stays finished.
            this.counting = this.elapsed < this.countTime;
        }

        public void Reset()
        {
            this.counting = false;
            this.elapsed = 0f;
            this.UpdateDisplay();
        }

        private void Update()
        {
            if (!this.counting)
            {
                return;
            }

            this.elapsed = Mathf.Min(this.elapsed + Time.unscaledDeltaTime, this.countTime);
            this.UpdateDisplay();

            if (this.elapsed >= this.countTime)
            {
                this.counting = false;
                if (this.publishWhenFinished)
                {
                    MessageBus.Instance.PublishMessage(new CounterFinishedMessage());
                }
            }
        }

        private void UpdateDisplay()
        {
            // A zero time shows the finish value at once: 10 to 0 over 10 s shows 5 after 5 s.
            float proportion = this.countTime > 0f ? this.elapsed / this.countTime : 1f;
            this.display.text = Counter.Interpolate(this.startValue, this.finishValue, proportion).ToString();
        }
    }
}
