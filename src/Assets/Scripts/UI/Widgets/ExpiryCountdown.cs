namespace Assets.Scripts.UI.Widgets
{
    using System;
    using UnityEngine;
using Assets.Utilities.MessageBus;

    public class ExpiryCountdown : MonoBehaviour 
    {
        [SerializeField]
        private tk2dTextMesh textDisplay = null;

        // Set until an expiry is given, so the default date expires no quest.
        private bool messageFired = true;

        private DateTime expiry;

        public DateTime Expiry
        {
            get
            {
                return this.expiry;
            }
            set
            {
                this.messageFired = false;
                this.expiry = value;
            }
        }
        public bool HasClaimedToday { get; set; }

        private static string RemainingTimeHelper(TimeSpan span)
        {
            var hours = FormatTimeField(span.Hours.ToString());
            var mins = FormatTimeField(span.Minutes.ToString());
            var secs = FormatTimeField(span.Seconds.ToString());

            var converted = hours + ":" + mins + ":" + secs;
            return (converted);
        }
        
        private static string FormatTimeField(string unformatted)
        {
            var formattedField = unformatted;

            for(var i = formattedField.Length; i < 2; ++i)
            {
                formattedField = "0" + formattedField;
            }

            return formattedField;
        }

        // Update is called once per frame
        private void Update()
        {
            var preConvert = this.Expiry - DateTime.Now;
            var text = string.Empty;

            // When it's time to check for new quests, we prompt the game for new quests once
            if (preConvert <= TimeSpan.Zero &&
                !this.messageFired)
            {
                this.messageFired = true;
                text = Lean.DynamicTranslator.GetLocalizedText("QuestExpired", "Quest Expired!");
                MessageBus.Instance.PublishMessage(new QuestExpiredMessage());
            }
            else if (preConvert <= TimeSpan.Zero)
            {
                text = Lean.DynamicTranslator.GetLocalizedText("QuestExpired", "Quest Expired!");
            }
            else
            {
                text = RemainingTimeHelper(preConvert);
            }

            // If we've already claimed a quest today, then we add the following message
            if (this.HasClaimedToday)
            {
                var nextQuestLabel = Lean.DynamicTranslator.GetLocalizedText("NextQuestIn", "Next Quest In: ");
                text = nextQuestLabel + text;
            }

            this.textDisplay.text = text;
        }
    } 
}
