// Stand-in for Simple IAP System's IAPManager: the scene's shop with its products. A purchase with
// virtual currency spends the product's price from the DBManager funds, records the product and
// fires purchaseSucceededEvent; a real-money purchase goes to the billing stand-in, which answers
// unpaid (only a test sets it to paid). A refused purchase is printed and shown in the shop's
// message window. A non-consumable is bought once.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[assembly: InternalsVisibleTo("Tests")]

namespace SIS
{
    [Serializable]
    public class IAPProduct
    {
        public string id;
        public IAPType type;
        /// <summary>The price in virtual currency, for the virtual kinds.</summary>
        public double virtualPrice;
        public string currency = "Coins";
    }

    public class IAPManager : MonoBehaviour
    {
        private static IAPManager instance;

        /// <summary>Whether the billing stand-in takes real money: never, unless a test says so.</summary>
        internal static bool billingPays;

        public static event Action<string> purchaseSucceededEvent;

        public List<IAPProduct> products = new List<IAPProduct>();
        public GameObject messageWindow;
        public Text messageText;

        private void Awake()
        {
            instance = this;
        }

        public static void PurchaseConsumableProduct(string productId) { PurchaseWithMoney(productId); }
        public static void PurchaseNonconsumableProduct(string productId) { PurchaseWithMoney(productId); }
        public static void PurchaseSubscription(string productId) { PurchaseWithMoney(productId); }
        public static void PurchaseConsumableVirtualProduct(string productId) { PurchaseWithCurrency(productId); }
        public static void PurchaseNonconsumableVirtualProduct(string productId) { PurchaseWithCurrency(productId); }

        private static void PurchaseWithMoney(string productId)
        {
            IAPProduct product = Find(productId);
            if (product == null || !Available(product)) return;
            Console.WriteLine("[billing] purchase of " + productId + " asked for");
            if (!billingPays)
            {
                Fail(productId, "Purchase failed: the payment was not made.");
                return;
            }
            Succeed(product);
        }

        private static void PurchaseWithCurrency(string productId)
        {
            IAPProduct product = Find(productId);
            if (product == null || !Available(product)) return;
            double funds = DBManager.GetFunds(product.currency);
            if (funds < product.virtualPrice)
            {
                Fail(productId, "Insufficient funds.");
                return;
            }
            DBManager.SetFunds(product.currency, funds - product.virtualPrice);
            Succeed(product);
        }

        private static IAPProduct Find(string productId)
        {
            IAPProduct product = instance == null ? null : instance.products.Find(p => p.id == productId);
            if (product == null) Fail(productId, "This product is not sold here.");
            return product;
        }

        private static bool Available(IAPProduct product)
        {
            bool once = product.type == IAPType.nonConsumable || product.type == IAPType.nonConsumableVirtual;
            if (once && DBManager.isPurchased(product.id))
            {
                Fail(product.id, "Already purchased.");
                return false;
            }
            return true;
        }

        private static void Succeed(IAPProduct product)
        {
            Console.WriteLine("[shop] purchased " + product.id);
            DBManager.SetPurchase(product.id);
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(product.id);
        }

        private static void Fail(string productId, string message)
        {
            Console.WriteLine("[shop] purchase of " + productId + " refused: " + message);
            if (instance == null || instance.messageWindow == null) return;
            if (instance.messageText != null) instance.messageText.text = message;
            instance.messageWindow.SetActive(true);
        }
    }
}
