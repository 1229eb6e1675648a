/*
 * Stand-ins for OnePF's Purchase, SkuDetails and Inventory: what the store reports.
 */
using System.Collections.Generic;

namespace OnePF
{
    public class Purchase
    {
        public string OrderId { get; set; }
        public string Sku { get; set; }
        public string DeveloperPayload { get; set; }
        public string Token { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Price { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Inventory
    {
        private List<SkuDetails> m_skuDetails;
        private List<Purchase> m_purchases;

        /// <summary>
        /// Takes ready lists, unlike OpenIAB's Inventory, which parses the store's JSON; both
        /// getters return these same lists.
        /// </summary>
        public Inventory(List<SkuDetails> skuDetails, List<Purchase> purchases)
        {
            m_skuDetails = skuDetails;
            m_purchases = purchases;
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return m_skuDetails;
        }

        public List<Purchase> GetAllPurchases()
        {
            return m_purchases;
        }
    }
}
