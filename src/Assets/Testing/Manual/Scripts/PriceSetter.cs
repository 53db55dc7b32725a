/*
 * Parses a text mesh's contents as an integer and assigns it to a purchase button's Price.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class PriceSetter : MonoBehaviour
    {
        [SerializeField]
        private tk2dTextMesh sourceText;

        [SerializeField]
        private PurchaseButton testSubject;

        public void SetPrice()
        {
            // int.Parse throws on decimals such as "4.99" and on empty text, leaving Price
            // unchanged.
            testSubject.Price = int.Parse(sourceText.text);
        }
    }
}
