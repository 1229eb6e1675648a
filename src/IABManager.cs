using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using OnePF;

/// <summary>
/// In-app billing over OpenIAB. Init maps the products that SetProducts lists to their store SKUs
/// and starts the store; once billing is supported the store is asked for the products' details
/// and the purchases the user owns. Each answer of the store comes back through one of the
/// overridable events.
/// </summary>
public abstract class IABManager : MonoBehaviour {

	protected bool isInited;
	protected List<IABProduct> products = new List<IABProduct>();
	protected List<SkuDetails> storeDefinedProducts = new List<SkuDetails>();

	#region Store events

	protected virtual void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += TransactionRestoredEvent;
		OpenIABEventManager.restoreSucceededEvent += RestoreSucceededEvent;
	}

	protected virtual void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent -= TransactionRestoredEvent;
		OpenIABEventManager.restoreSucceededEvent -= RestoreSucceededEvent;
	}

	private void OnBillingSupported()
	{
		BillingSupported();

		string[] skus = new string[products.Count];
		for (int i = 0; i < products.Count; i++)
		{
			skus[i] = products[i].name;
		}
		OpenIAB.queryInventory(skus);
	}

	/// <summary>
	/// Owned non-consumables are handed to QueryInventorySuccess; an owned consumable was paid but
	/// never consumed, so it goes through the purchase handling again.
	/// </summary>
	private void OnQueryInventorySucceeded(Inventory inventory)
	{
		storeDefinedProducts = inventory.GetAllAvailableSkus();
		isInited = true;

		List<Purchase> nonConsumablePurchases = new List<Purchase>();
		foreach (Purchase purchase in inventory.GetAllPurchases())
		{
			if (IsConsumableProduct(purchase.Sku))
			{
				PurchaseSucceededEvent(purchase);
			}
			else
			{
				nonConsumablePurchases.Add(purchase);
			}
		}
		QueryInventorySuccess(nonConsumablePurchases);
	}

	#endregion

	#region Overridable events

	protected abstract void SetProducts();

	protected virtual void BillingSupported() {}

	protected virtual void BillingNotSupportedEvent(string error) {}

	protected virtual void QueryInventorySuccess(List<Purchase> nonConsumablePurchases) {}

	protected virtual void QueryInventoryFailedEvent(string error) {}

	protected virtual void PurchaseSucceededEvent(Purchase purchase) {}

	protected virtual void PurchaseFailedEvent(int errorCode, string errorMessage) {}

	protected virtual void ConsumePurchaseSucceededEvent(Purchase purchase) {}

	protected virtual void ConsumePurchaseFailedEvent(string error) {}

	protected virtual void RestoreSucceededEvent() {}

	protected virtual void TransactionRestoredEvent(string sku) {}

	#endregion

	#region Public methods

	/// <summary>
	/// Lists the products again and starts the store; the store's details replace the old ones
	/// when it answers.
	/// </summary>
	public void Init()
	{
		products.Clear();
		SetProducts();

		foreach (IABProduct product in products)
		{
			foreach (KeyValuePair<string, string> storeSku in product.storeSkus)
			{
				OpenIAB.mapSku(product.name, storeSku.Key, storeSku.Value);
			}
		}

		// Receipts are verified by the game server, not on the device.
		Options options = new Options();
		options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
		OpenIAB.init(options);
	}

	public bool IsInited()
	{
		return isInited;
	}

	/// <summary>
	/// The price as the store shows it, or null when the store does not list the product.
	/// </summary>
	public string GetStorePrice(string sku)
	{
		SkuDetails details = GetStoreDefinedProduct(sku);
		if (details == null)
		{
			return null;
		}
		return details.Price;
	}

	#endregion

	#region Helpers for subclasses

	protected SkuDetails GetStoreDefinedProduct(string sku)
	{
		foreach (SkuDetails details in storeDefinedProducts)
		{
			if (details.Sku == sku)
			{
				return details;
			}
		}
		return null;
	}

	/// <summary>
	/// Only a product that SetProducts listed as consumable is; any other purchase is kept.
	/// </summary>
	protected bool IsConsumableProduct(string sku)
	{
		foreach (IABProduct product in products)
		{
			if (product.name == sku)
			{
				return product.consumable;
			}
		}
		return false;
	}

	protected void ConsumeProduct(Purchase purchase)
	{
		OpenIAB.consumeProduct(purchase);
	}

	/// <summary>
	/// The receipt that the game server checks with the store: the store's signed purchase data.
	/// </summary>
	protected string GetVerificationString(Purchase purchase)
	{
		Dictionary<string, string> receipt = new Dictionary<string, string>();
		receipt["orderId"] = purchase.OrderId;
		receipt["sku"] = purchase.Sku;
		receipt["token"] = purchase.Token;
		receipt["data"] = purchase.OriginalJson;
		receipt["signature"] = purchase.Signature;
		return JsonConvert.SerializeObject(receipt);
	}

	#endregion
}
