/*
 * Holds one named phrase and its list of per-language translations, which are looked up by exact
 * language string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Lean
{
	/// <summary>This class stores the translations of a single phrase, one per language.
	/// 
	/// NOTE: A phrase doesn't have to have a translation for every language.</summary>
	[Serializable]
	public class LeanPhrase
	{
		public string Name;
		public List<LeanTranslation> Translations = new List<LeanTranslation>();

		public LeanTranslation FindTranslation(string language)
		{
			// Returns the first exact match, or null when the phrase has no translation for that
			// language.
			return Translations.Find(t => t.Language == language);
		}

		public LeanTranslation AddTranslation(string language)
		{
			var translation = FindTranslation(language);

			// Creates and appends a translation only when none exists, so repeated calls for one
			// language never add duplicates.
			if (translation == null)
			{
				translation          = new LeanTranslation();
				translation.Language = language;

				Translations.Add(translation);
			}

			return translation;
		}
	}
}
