/*
 * Writes a level bar's current Level into a text mesh every frame, so level changes can be
 * watched.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class LevelPoller : MonoBehaviour
    {
        [SerializeField]
        private LevelBar subject;

        [SerializeField]
        private tk2dTextMesh display;

        private void Update()
        {
            display.text = subject.Level.ToString();
        }
    }
}
