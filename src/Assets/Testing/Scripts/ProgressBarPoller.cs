/*
 * Shows a progress bar's value as "progress/max", for example "50/100", on a text mesh every
 * frame.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Scripts
{
    public class ProgressBarPoller : MonoBehaviour
    {
        [SerializeField]
        private ProgressBar target;
        [SerializeField]
        private tk2dTextMesh display;

        private void Update()
        {
            display.text = target.Progress + "/" + target.MaxValue;
        }
    }
}
