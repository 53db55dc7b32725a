/*
 * Fills the bar and its count text from the QuestManager singleton on Start and whenever
 * UpdateQuestInfo is called again.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Widgets
{
    public class QuestProgressBar : ProgressBar
    {
        // Object references
        [SerializeField] private tk2dTextMesh currentCountDisplay;

        void Start()
        {
            this.UpdateQuestInfo();
        }

        public void UpdateQuestInfo()
        {
            this.currentCountDisplay.text = Scripts.UI.Quests.QuestManager.Instance.CurrentCountDisplay;
            this.MaxValue = Scripts.UI.Quests.QuestManager.Instance.RequiredAmount;
            // Set after MaxValue so the clamp uses the new quest maximum.
            this.Progress = Scripts.UI.Quests.QuestManager.Instance.CurrentCount;
            this.UpdateDisplay();
        }
    }
}
