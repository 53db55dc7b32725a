// Stand-in for Simple IAP System's DBManager: the funds of each virtual currency and the purchased
// products, kept in PlayerPrefs; every change fires updatedDataEvent. The scene's DBManager object,
// if it holds one, is what GetInstance returns.
using System;
using System.Globalization;
using UnityEngine;

namespace SIS
{
    public class DBManager : MonoBehaviour
    {
        private const string FundsPrefix = "SIS Funds ";
        private const string PurchasePrefix = "SIS Purchased ";

        private static DBManager instance;

        public static event Action updatedDataEvent;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public static DBManager GetInstance()
        {
            return instance;
        }

        public static double GetFunds(string currency)
        {
            double funds;
            return double.TryParse(PlayerPrefs.GetString(FundsPrefix + currency), NumberStyles.Float, CultureInfo.InvariantCulture, out funds) ? funds : 0;
        }

        public static void SetFunds(string currency, double value)
        {
            PlayerPrefs.SetString(FundsPrefix + currency, value.ToString("R", CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            Changed();
        }

        public static bool isPurchased(string productId)
        {
            return PlayerPrefs.GetInt(PurchasePrefix + productId) > 0;
        }

        /// <summary>Marks a product bought; the IAPManager calls it when a purchase goes through.</summary>
        public static void SetPurchase(string productId)
        {
            PlayerPrefs.SetInt(PurchasePrefix + productId, 1);
            PlayerPrefs.Save();
            Changed();
        }

        private static void Changed()
        {
            if (updatedDataEvent != null) updatedDataEvent();
        }
    }
}
