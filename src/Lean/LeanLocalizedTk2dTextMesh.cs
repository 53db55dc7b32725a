/*
 * Applies Lean Localization to a tk2dTextMesh. Each UpdateTranslation sets the mesh text and also
 * its font, which is looked up as a second phrase named after the serialized FontStyle value.
 * Updates are ignored until Awake caches the mesh. With allowFallback, a null translation writes
 * fallbackText instead. Listeners added through RegisterTranslationCB run after every successful
 * text change.
 */
using UnityEngine;

// This script allows you to translate the data of a tk2dTextMesh component based on the Lean Localization system

namespace Lean
{
	// This component requires the tk2dTextMesh component, which is what we're translating against
	[RequireComponent(typeof(tk2dTextMesh))]
	
	// This adds the ability to see the label update to the correct translation when you
	// change the language in the inspector.
	// Without this attribute, the change wouldn't occur until the game starts
	[ExecuteInEditMode]

	// Make this component appear under the "Lean/Localized tk2d Text Mesh" menu
	[AddComponentMenu("Lean/Localized tk2d Text Mesh")]
    public class LeanLocalizedTk2dTextMesh : LeanLocalizedBehaviour
    {
        [SerializeField]
        private bool allowFallback = false;

        [SerializeField]
        private string fallbackText;

        [SerializeField]
        private FontStyle font;
		
		/// <summary>
		/// This is a multicast delegate, so an action registered twice runs twice until it is
		/// unregistered as many times.
		/// </summary>
		private System.Action translationCB;
        private tk2dTextMesh textMesh;
        private bool         initialized;

		private void Awake()
		{
	        this.textMesh    = GetComponent<tk2dTextMesh>();
	        this.initialized = true;
		}

		public void RegisterTranslationCB(System.Action action)
		{
			translationCB += action;
		}


		public void UnregisterTranslationCB(System.Action action)
		{
			translationCB -= action;
		}
        
        // This will be called by the LeanLocalization singleton each time its translation changes,
        // or if this component just started being used
        public override void UpdateTranslation(LeanTranslation translation)
        {
            if (!initialized) {
                return;
            }

            // Fallback is checked before the phrase-count guard, so it applies even when no
            // phrases are loaded. It does not invoke translationCB.
            if (translation == null && allowFallback) {
                textMesh.text = fallbackText;
                textMesh.Commit();
                return;
            }
            if (translation == null) {
                return;
            }

            // There are some states in which we might have no phrases, but have a translation set up.
            // If that happens, we don't want to mess up the text
            if (LeanLocalization.GetInstance().Phrases.Count == 0) {
                return;  
            }
            // The font key is the enum name; for example, FontStyle.Bold looks up "Bold". That
            // phrase's translation must hold a GameObject with a tk2dFont; a language without one
            // keeps the current font.
            var fontTranslation = LeanLocalization.GetTranslation(font.ToString());
            if (fontTranslation != null) {
                var replacementFont = (fontTranslation.Object as GameObject).GetComponent<tk2dFont>();
                textMesh.font = replacementFont.data;
            }

            textMesh.text = translation.Text;
            textMesh.Commit();
            if (translationCB != null)
                translationCB();
        }
    }
}
