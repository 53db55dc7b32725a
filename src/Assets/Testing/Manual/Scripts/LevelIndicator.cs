/*
 * Shows a level number on a text mesh and lets public calls step it up or down by one.
 */
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class LevelIndicator : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh displayText;

        [SerializeField]
        private int startLevel;

        private int currentLevel;

        private void Start()
        {
            // Text and currentLevel both start from startLevel, so the display matches before any
            // button press.
            displayText.text = startLevel.ToString();
            currentLevel = startLevel;
        }

        public void IncrementLevel()
        {
            // No bounds are applied, so repeated decrements go below zero.
            currentLevel++;
            displayText.text = currentLevel.ToString();
        }

        public void DecrementLevel()
        {
            currentLevel--;
            displayText.text = currentLevel.ToString();
        }
    }
}
