/*
 * Fills an IAPItem's name and description from Lean Localization. The title key is the product id,
 * and the description key is the product id plus "_desc". Awake caches the item, and Start
 * launches a coroutine that retries every frame until both translations have text, then updates
 * the item once and stops.
 */
using UnityEngine;
using System.Collections;
using SIS;

// This script allows you to translate the data of an IAPItem component based on the Lean Localization system.

namespace Lean
{
	// This attribute allows us to see the effect in the editor
	[ExecuteInEditMode]
	
	// This component requires the IAPItem component, which is the component that we're translating
	[RequireComponent(typeof(IAPItem))]

	// Make this component appear under the "Lean/Localized IAP Item" menu
	[AddComponentMenu("Lean/Localized IAP Item")]
	public class LeanLocalizedIAPItem : MonoBehaviour
    {
        private IAPItem item;
        private bool initialized;
		private bool translated;
		
		void Awake()
		{
			item        = GetComponent<IAPItem>();
            initialized = true;
        }
		
		// This start method begins waiting for the translations of this item
		private void Start()
		{
            StartCoroutine(TranslateWhenReady());
        }

        private IEnumerator TranslateWhenReady()
        {
            while (!initialized)
            {
                yield return null;
            }
            // Both keys must resolve in the same frame. If either never gets text, this loop keeps
            // polling every frame for as long as the object lives.
            while (!translated)
            {
                var titleKey = item.productId;
                var descrKey = item.productId + "_desc";
                var title    = LeanLocalization.GetTranslation(titleKey);
                var descr    = LeanLocalization.GetTranslation(descrKey);
                if (title != null && title.Text != null && descr != null && descr.Text != null)
                {
                    item.UpdateName(title.Text);
                    item.UpdateDescription(descr.Text);
                    translated = true;
                }
                yield return null;
            }
        }
    }
}
