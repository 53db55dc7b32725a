/*
 * After the inherited delay, assigns the configured float price to an IAP purchase button, one
 * time only.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public class SetIAPPrice : PropertySetter
    {
        [SerializeField]
        private IAPPurchaseButton target;
        [SerializeField]
        private float price;

        protected override void FireEvent()
        {
            // The base call marks the event fired before the target changes.
            base.FireEvent();
            target.Price = price;
        }
    }
}
