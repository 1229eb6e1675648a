/*
 * Stand-in for OnePF OpenIABEventManager: the events through which the billing plug-in answers.
 */
using System;
using UnityEngine;

namespace OnePF
{
    public class OpenIABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        /// <summary>
        /// billingNotSupportedEvent and queryInventoryFailedEvent have no raiser in this stub, so
        /// neither fires, unlike OpenIAB, which raises them when the store lacks billing or an
        /// inventory query fails.
        /// </summary>
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action restoreSucceededEvent;

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(Inventory inventory)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
        }

        internal static void RaisePurchaseSucceeded(Purchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void RaisePurchaseFailed(int errorCode, string errorMessage)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, errorMessage);
        }

        internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
        {
            if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
        }

        internal static void RaiseTransactionRestored(string sku)
        {
            if (transactionRestoredEvent != null) transactionRestoredEvent(sku);
        }

        internal static void RaiseRestoreSucceeded()
        {
            if (restoreSucceededEvent != null) restoreSucceededEvent();
        }
    }
}
