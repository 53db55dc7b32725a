// Stand-in for Lean Localization's manager: it holds the phrases, the current language and the
// localized behaviours, and tells each enabled one when the language changes.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanLocalization : MonoBehaviour
    {
        private static LeanLocalization instance;
        private readonly List<LeanLocalizedBehaviour> localized = new List<LeanLocalizedBehaviour>();

        public string CurrentLanguage;
        public List<LeanPhrase> Phrases = new List<LeanPhrase>();

        public static LeanLocalization GetInstance()
        {
            if (instance == null) instance = FindObjectOfType<LeanLocalization>() ?? new GameObject("LeanLocalization").AddComponent<LeanLocalization>();
            return instance;
        }

        /// <summary>The current language's translation of a phrase, or null when there is none.</summary>
        public static LeanTranslation GetTranslation(string phraseName)
        {
            var self = GetInstance();
            var phrase = self.Phrases.Find(p => p.Name == phraseName);
            return phrase == null ? null : phrase.FindTranslation(self.CurrentLanguage);
        }

        public void SetLanguage(string language)
        {
            CurrentLanguage = language;
            foreach (var b in localized.ToArray()) b.UpdateLocalization();
        }

        internal void Register(LeanLocalizedBehaviour b) { if (!localized.Contains(b)) localized.Add(b); }
        /// <summary>Forgets a behaviour; when the manager is already gone (a scene unloading) there is nothing to forget.</summary>
        internal static void Unregister(LeanLocalizedBehaviour b) { if (instance != null) instance.localized.Remove(b); }
    }

    /// <summary>The base of the localized components: each names its phrase and is told its translation.</summary>
    public abstract class LeanLocalizedBehaviour : MonoBehaviour
    {
        [LeanPhraseName] public string PhraseName;

        public abstract void UpdateTranslation(LeanTranslation translation);

        public void UpdateLocalization() { UpdateTranslation(LeanLocalization.GetTranslation(PhraseName)); }

        protected virtual void OnEnable()
        {
            LeanLocalization.GetInstance().Register(this);
            UpdateLocalization();
        }

        protected virtual void OnDisable()
        {
            LeanLocalization.Unregister(this);
        }
    }
}
