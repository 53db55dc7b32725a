/*
 * After the inherited delay, sets an IAP purchase button's IsOnline to the configured flag, one
 * time only, to test either state.
 */
using Assets.Scripts.UI.Store;
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public class SetOnlineStatus : PropertySetter
    {
        [SerializeField]
        private IAPPurchaseButton target;
        [SerializeField]
        private bool onlineStatus;

        protected override void FireEvent()
        {
            base.FireEvent();
            target.IsOnline = onlineStatus;
        }
    }
}
