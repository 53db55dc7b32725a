/*
 * Scales a tk2d bar sprite along x by progress over maximum, always starting from the scale
 * captured in Awake so updates never compound. Values are clamped on assignment and only drawn by
 * UpdateDisplay, so callers set MaxValue, then Progress, then call UpdateDisplay.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Widgets
{
    public class ProgressBar : MonoBehaviour
    {
        // Object references
        [SerializeField] protected tk2dSprite bar;

        // State
        protected int maxValue;
        protected int progress;
        protected Vector3 originalScale;

        public int MaxValue
        {
            get
            {
                return this.maxValue;
            }
            set
            {
                // Zero or negative maximums become 1.
                this.maxValue = value > 0 ? value : 1;
            }
        }

        public int Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                // Clamped to 0..maxValue against the current maximum, so MaxValue must be set
                // first.
                this.progress = value >= 0 ? (value <= this.maxValue ? value : this.maxValue) : 0;
            }
        }

        public void UpdateDisplay()
        {
            // Update the scale of our "bar" sprite based on our progress and
            // maxValue
            float scaleRatio = (float) this.progress / (float) this.maxValue;
            // Example: progress 4 of 10 gives an x scale 0.4 times the original.
            Vector3 newScale = new Vector3(this.originalScale.x * scaleRatio, this.originalScale.y, this.originalScale.z);
            this.bar.scale = newScale;
        }

        protected virtual void Awake()
        {
            this.originalScale = this.bar.scale;
        }
    }
}
