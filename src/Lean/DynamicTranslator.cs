/*
 * A static helper called by the splash screen to build its notification text. Both a missing
 * phrase and a phrase whose Text is null return the fail value.
 */
using UnityEngine;

namespace Lean
{
    // Looks up a translated phrase, falling back to the given text when none is available
    [ExecuteInEditMode]
    public static class DynamicTranslator
    {
        public static string GetLocalizedText(string phrase, string fail = "")
        {
            var translation = LeanLocalization.GetTranslation(phrase);
            if (translation != null && translation.Text != null)
            {
                return translation.Text;
            }
            return fail;
        }
    }
}
