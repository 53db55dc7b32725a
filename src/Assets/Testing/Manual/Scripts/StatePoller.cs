/*
 * Shows a Diode's State on a text mesh every frame, as ON or OFF.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class StatePoller : MonoBehaviour
    {
        [SerializeField]
        private Diode subject;

        [SerializeField]
        private tk2dTextMesh display;

        private void Update()
        {
            // Rewritten every frame, so the text tracks the current state without any event.
            if (subject.State)
            {
                display.text = "ON";
            }
            else
            {
                display.text = "OFF";
            }
        }
    }
}
