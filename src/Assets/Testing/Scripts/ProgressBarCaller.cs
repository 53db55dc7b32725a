/*
 * At Start, sets up a ProgressBar's maximum and starting progress, 50 of 100 by default. Public
 * methods then step progress by one, and UpdateDisplay follows every change.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Scripts
{
    public class ProgressBarCaller : MonoBehaviour
    {
        [SerializeField]
        private ProgressBar bar;
        [SerializeField]
        private int startingProgress = 50;
        [SerializeField]
        private int maxProgress = 100;

        private void Start()
        {
            bar.MaxValue = maxProgress;
            bar.Progress = startingProgress;
            // The bar is redrawn only after both values are assigned.
            bar.UpdateDisplay();
        }

        public void IncrementProgress()
        {
            // Any limit on Progress is left to ProgressBar. UpdateDisplay shows each step.
            bar.Progress++;
            bar.UpdateDisplay();
        }

        public void DecrementProgress()
        {
            bar.Progress--;
            bar.UpdateDisplay();
        }
    }
}
