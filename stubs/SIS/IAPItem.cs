// Stand-in for Simple IAP System's IAPItem: one product of the shop window, its id and kind, the
// labels that show its name and description, and the purchase its buy button asks for.
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    public class IAPItem : MonoBehaviour
    {
        public string productId;
        public IAPType type;
        public Text title;
        public Text description;

        public void UpdateName(string name)
        {
            if (title != null) title.text = name;
        }

        public void UpdateDescription(string text)
        {
            if (description != null) description.text = text;
        }

        /// <summary>The buy button: the purchase of this product's kind.</summary>
        public void Purchase()
        {
            switch (type)
            {
                case IAPType.consumable: IAPManager.PurchaseConsumableProduct(productId); break;
                case IAPType.nonConsumable: IAPManager.PurchaseNonconsumableProduct(productId); break;
                case IAPType.subscription: IAPManager.PurchaseSubscription(productId); break;
                case IAPType.consumableVirtual: IAPManager.PurchaseConsumableVirtualProduct(productId); break;
                case IAPType.nonConsumableVirtual: IAPManager.PurchaseNonconsumableVirtualProduct(productId); break;
            }
        }
    }
}
