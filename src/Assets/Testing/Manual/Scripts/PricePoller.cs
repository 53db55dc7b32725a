/*
 * Copies a purchase button's integer Price into a text mesh every frame, to watch price changes.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class PricePoller : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh displayText;

        [SerializeField]
        private PurchaseButton testSubject;

        private void Update()
        {
            displayText.text = testSubject.Price.ToString();
        }
    }
}
