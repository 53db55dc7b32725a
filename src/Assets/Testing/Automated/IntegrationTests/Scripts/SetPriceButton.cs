/*
 * After the inherited delay, sets a purchase button's integer Price, 5 by default, one time only.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public class SetPriceButton : PropertySetter
    {
        [SerializeField]
        private PurchaseButton target;
        [SerializeField]
        private int price = 5;

        protected override void FireEvent()
        {
            base.FireEvent();
            target.Price = price;
        }
    }
}
