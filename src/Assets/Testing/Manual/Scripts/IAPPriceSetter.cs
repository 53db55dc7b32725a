/*
 * Parses a text mesh's contents as a float and assigns the result to an IAP purchase button's
 * Price.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class IAPPriceSetter : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh referenceText;

        [SerializeField]
        private IAPPurchaseButton testSubject;

        public void SetPrice()
        {
            // float.Parse uses the current culture and throws on non-numeric text, leaving Price
            // unchanged.
            testSubject.Price = float.Parse(referenceText.text);
        }
    }
}
