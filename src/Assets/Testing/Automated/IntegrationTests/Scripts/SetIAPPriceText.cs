/*
 * After the inherited delay, assigns a price string, "0.00" by default, to an IAP purchase
 * button's PriceString, one time only.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public class SetIAPPriceText : PropertySetter
    {
        [SerializeField]
        private IAPPurchaseButton target;
        [SerializeField]
        private string price = "0.00";

        protected override void FireEvent()
        {
            base.FireEvent();
            target.PriceString = price;
        }
    }
}
