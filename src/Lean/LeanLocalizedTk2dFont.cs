/*
 * Swaps the tk2dTextMesh font when a translation delivers a font object. UpdateTranslation does
 * nothing before Awake has cached the mesh, for a null translation, or while the localization
 * holds no phrases.
 */
using UnityEngine;

// This script allows you to translate the data of a tk2dTextMesh component based on the Lean Localization system

namespace Lean
{
    [RequireComponent(typeof(tk2dTextMesh))]
    [ExecuteInEditMode]
    [AddComponentMenu("Lean/Localized tk2d Font")]
    public class LeanLocalizedTk2dFont : LeanLocalizedBehaviour { 

        private tk2dTextMesh textMesh;
        private bool initialized;

        private void Awake()
        {
            this.textMesh = GetComponent<tk2dTextMesh>();
            this.initialized = true;
        }

        public override void UpdateTranslation(LeanTranslation translation)
        {
            if (!initialized) {
                return;
            }

            if (translation == null) {
                return;
            }

            if (LeanLocalization.GetInstance().Phrases.Count == 0) {
                return;  
            }

            // Requires the translation's Object to be a GameObject with a tk2dFont. Anything else
            // leaves a null here, which the next line dereferences.
            var replacementFont = (translation.Object as GameObject).GetComponent<tk2dFont>();
            textMesh.font = replacementFont.data;
            textMesh.Commit();
        }

    }
}
