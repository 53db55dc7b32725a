/*
 * Copies an IAP purchase button's PriceString into a text mesh every frame, to watch price changes
 * live.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class IAPPricePoller : MonoBehaviour
    {
        [SerializeField]
        private  tk2dTextMesh displayText;

        [SerializeField]
        private IAPPurchaseButton testSubject;

        private void Update()
        {
            displayText.text = testSubject.PriceString;
        }
    }
}
