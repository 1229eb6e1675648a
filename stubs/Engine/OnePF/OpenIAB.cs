/*
 * Stand-in for OnePF OpenIAB, the in-app billing plug-in. No store is reached: billing is
 * supported, the store lists each product it is asked about at one placeholder price, the user owns
 * none, and every purchase fails as cancelled by the user, so the game is never paid. Each answer is raised through
 * OpenIABEventManager before the call returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB
    {
        /// <summary>
        /// The store's "user cancelled" error code.
        /// </summary>
        public const int USER_CANCELLED = -1005;

        /// <summary>
        /// For tests only: when true a purchase succeeds and the purchase is owned until consumed.
        /// No code outside the tests sets it.
        /// </summary>
        public static bool TestPurchasesSucceed { get; set; }

        private static readonly List<Purchase> s_owned = new List<Purchase>();
        private static int s_nextOrder = 1;

        public static void init(Options options)
        {
            Debug.Log("[OpenIAB] init");
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Debug.Log("[OpenIAB] mapSku " + sku + " " + storeName + " " + storeSku);
        }

        public static void queryInventory(string[] skus)
        {
            Debug.Log("[OpenIAB] queryInventory " + string.Join(",", skus ?? new string[0]));
            OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory((skus ?? new string[0]).Select(sku => new SkuDetails { Sku = sku, Price = "$0.99", PriceValue = "0.99", CurrencyCode = "USD" }).ToList(), new List<Purchase>(s_owned)));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!TestPurchasesSucceed)
            {
                Debug.Log("[OpenIAB] purchaseProduct " + sku + ": cancelled");
                OpenIABEventManager.RaisePurchaseFailed(USER_CANCELLED, "User canceled.");
                return;
            }
            Debug.Log("[OpenIAB] purchaseProduct " + sku + ": test purchase");
            var purchase = new Purchase { Sku = sku, DeveloperPayload = developerPayload, OrderId = "test." + s_nextOrder++ };
            s_owned.Add(purchase);
            OpenIABEventManager.RaisePurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            Debug.Log("[OpenIAB] consumeProduct " + purchase.Sku);
            if (s_owned.Remove(purchase))
            {
                OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
            }
            else
            {
                OpenIABEventManager.RaiseConsumePurchaseFailed("Item not owned: " + purchase.Sku);
            }
        }

        public static void restoreTransactions()
        {
            Debug.Log("[OpenIAB] restoreTransactions");
            foreach (Purchase purchase in s_owned.ToList())
            {
                OpenIABEventManager.RaiseTransactionRestored(purchase.Sku);
            }
            OpenIABEventManager.RaiseRestoreSucceeded();
        }
    }
}
