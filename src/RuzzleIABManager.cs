using UnityEngine;
using System.Collections.Generic;
using OnePF;
using DavinciConnector;
using Spitfire;
using DG.Tweening;

public class RuzzleIABManager : IABManager {

	//To use this class the casual way:
	/*

		---- To buy a product ----
		
		The easiest way is to use RuzzleIABManager.instance.PurchaseProduct(string sku, Action<bool> purchaseSucceed); We strongly 
		recommend that you always use this method to buy products. The system will handle all the receipt verification and the purchase will
		be automagically consumed. Just make sure to rename the SKU to be in the correct product group. We use different names for SKUs for Play Store and
		for Amazon store. Use the maps below (androidSkuMap, amazonFreeSkuMap and amazonPremiumSkuMap) to map the default SKU to your custom one. 
		The premium version of the app uses amazonPremiumSkuMap on Amazon.

	*/

	private static RuzzleIABManager _instance;

	//SKU's for Amazon Market
	private static Dictionary<string, string> amazonFreeSkuMap = new Dictionary<string, string>() {
		{ "Premium",				"amazon_free_ruzzle_premium"},
		{ "RuzzleRemoveAds", 		"amazon_free_remove_ads"},
		{ "RuzzleCoinStack1",	    "amazon_free_ruzzlecoinstack1"},
		{ "RuzzleCoinStack2", 		"amazon_free_ruzzlecoinstack2"},
		{ "RuzzleCoinStack3", 		"amazon_free_ruzzlecoinstack3"},
		{ "RuzzleCoinStack4",	    "amazon_free_ruzzlecoinstack4"},
		{ "RuzzleCoinStack5",	    "amazon_free_ruzzlecoinstack5"}};

	private static Dictionary<string, string> amazonPremiumSkuMap = new Dictionary<string, string>() {
        { "Premium",				"amazon_premium_ruzzle_premium"},
		{ "RuzzleRemoveAds", 		"amazon_premium_remove_ads"},
		{ "RuzzleCoinStack1",	    "amazon_premium_ruzzlecoinstack1"},
		{ "RuzzleCoinStack2", 		"amazon_premium_ruzzlecoinstack2"},
		{ "RuzzleCoinStack3", 		"amazon_premium_ruzzlecoinstack3"},
		{ "RuzzleCoinStack4",	    "amazon_premium_ruzzlecoinstack4"},
		{ "RuzzleCoinStack5",	    "amazon_premium_ruzzlecoinstack5"}};

	//SKU's for GooglePlay market
	private static Dictionary<string, string> androidSkuMap = new Dictionary<string, string>() {
        { "Premium",				"ruzzle_premium"},
		{ "RuzzleRemoveAds", 		"remove_ads"},
		{ "RuzzleCoinStack1",	    "ruzzlecoinstack1"},
		{ "RuzzleCoinStack2", 		"ruzzlecoinstack2"},
		{ "RuzzleCoinStack3", 		"ruzzlecoinstack3"},
		{ "RuzzleCoinStack4",	    "ruzzlecoinstack4"},
		{ "RuzzleCoinStack5",	    "ruzzlecoinstack5"}};
	
	//This does not work on iOS or on Windows Phone
	[HideInInspector]
	public List<string> productIds;

	System.Action<bool> purchaseSuccessCallback;

	public static RuzzleIABManager instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(RuzzleIABManager)) as RuzzleIABManager;
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	void Awake() {
		if(_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this);
		} else {
			if(this != _instance) {
				Destroy(this.gameObject);
			}
		}
	}

	public void RestoreLegacyPremium()
	{
		OnePF.OpenIAB.restoreTransactions();
	}

	public void PurchaseProduct(string sku, System.Action<bool> purchaseSuccess)
	{
		//Get store defined product and verify it's availability in store
		SkuDetails product = GetStoreDefinedProduct(sku);

		if (isInited)
		{
			//Save the sucessCallback so that we can call it once purchase was succesful
			purchaseSuccessCallback = purchaseSuccess;


			//Finally order purchase of this product. If it's a non-consumable item you should check if current user doesn't own one 
			//before calling this.
			OpenIAB.purchaseProduct(product.Sku, string.Empty);
		}

	}
	protected override void SetProducts()
	{
		Debug.Log("Set Products");
		productIds = new List<string>();

		var commerceProducts = CommerceMethods.GetAllIAPProducts;

		int count = 0;
		foreach (var commerceProduct in commerceProducts) 
		{
			Debug.Log("Adding IABProduct for commerceProduct: " + commerceProduct.name + " with foreignId: " + commerceProduct.foreignId);

			string store = GetStoreName ();
			string productName = commerceProduct.name;
			IABProduct iabProduct = new IABProduct(productName, true);

			//Set premium to non-consumable
			if(string.Equals(commerceProduct.name, "Premium"))
			{
				iabProduct = new IABProduct(productName, false);
			}
			iabProduct.SetStoreSKU(store, GetStoreSpecificSku(commerceProduct.name));
			
			products.Add(iabProduct);
			productIds.Add(productName);
			
			count ++;
		}
	}

	static string GetStoreSpecificSku(string productName)
	{

		//For Amazon market, use the correct SKUs per currency
		if(Ruzzle.Environment.Instance.androidMarket == Ruzzle.AndroidMarket.amazon)
		{
			return GetAmazonSku(productName);
		}

		//Otherwise if key is found in Android SKU Map, then use sku found from it
		if(androidSkuMap.ContainsKey(productName))
		{
			return androidSkuMap[productName];
		}

		return productName;
	}

	static string GetAmazonSku(string productName)
	{
		//Logic to use correct amazon SKU. 
		//Premium version uses amazonPremiumSkuMap

		//Select correct map to use
		Dictionary<string,string> map = amazonFreeSkuMap;

		if(Ruzzle.Environment.Instance.isPremium)
		{
			map = amazonPremiumSkuMap;
		}

		if(map.ContainsKey (productName)) 
		{
			return map[productName];
		}
		
		return productName;
	}

	protected override void BillingSupported()
	{
		Debug.Log("Billing supported event");
	}

	protected override void BillingNotSupportedEvent(string error)
	{
		isInited = false;
		Debug.LogError(name + " Billing not supported! Error: " + error);
	}

	protected override void QueryInventorySuccess(List<Purchase> nonConsumablePurchases)
	{
		Debug.Log("Query Inventory Success");

		//Check for any non-consumable purchases
		foreach(Purchase p in nonConsumablePurchases)
		{
			Debug.Log ("nonconsumable pruchases list contains " + p.Sku);

			if(p.Sku == "Premium")
			{
				Spitfire.UserMethods.SetPremium(true);
			}
		}
	}
	
	protected override void QueryInventoryFailedEvent(string error)
	{
		isInited = false;
		Debug.LogError(name + " Failed to query inventory! Error: " + error);
	}
	
	protected override void PurchaseSucceededEvent (Purchase purchase)
	{
		Debug.Log("Purchase: purchase succeded!");

		//Save some parameters before calling server verification as it manipulates user's persistent values
		string sku = purchase.Sku;
 
		//Get commerceProduct from SKU
		CommerceProduct product = ProductForIAPProduct(sku);
		if(product != null)
		{
			Debug.Log("Purchased product: " + product.name + ", receipt = " + purchase.DeveloperPayload);
			if(product.walletAmount != null)
			{
				Debug.Log ("Wallet amount: " + product.walletAmount);
			}
		}

		//Get price and currency from storeDefinedProducts
		string currency = string.Empty;
		int price = 0;
		if (isInited)
		{
			foreach (var purchasedProduct in storeDefinedProducts)
			{
				if (purchasedProduct.Sku.Equals(sku))
				{
					//In amazon there is no PriceValue & CurrencyCode
					if(string.IsNullOrEmpty(purchasedProduct.PriceValue) && string.IsNullOrEmpty(purchasedProduct.CurrencyCode))
					{
						//Pick only numbers
						string numbers = System.Text.RegularExpressions.Regex.Replace(purchasedProduct.Price, "[a-z]|[A-Z]", string.Empty);
						//take the numbers and strip currency tag from the start of the string,convert coins from float/double to integer
						price = Mathf.RoundToInt(float.Parse(numbers.Substring(1)) * 100);
					}
					else
					{
						Debug.Log("Price: " + purchasedProduct.PriceValue + " Currency: " + purchasedProduct.CurrencyCode);
						price = Mathf.RoundToInt(float.Parse(purchasedProduct.PriceValue) * 100);
						currency = purchasedProduct.CurrencyCode;
					}
				}
			}
		}

		Debug.Log ("Price - " +price+", Currency - "+currency);

		//Verify receipt with Spitfire server
		string transactionId = string.Empty;
		transactionId = GetVerificationString(purchase);

		CommerceMethods.VerifyCoinsInAppPurchase(
			product,
			transactionId,
			price,
			currency,
			1,
            verificationSucess =>
			{
                if (verificationSucess)
                {
                    Debug.Log ("Purchase: Server Verification success");

                    //Consume purchase and close the Coin Shop Dialog
                    if (IsConsumableProduct(purchase.Sku))
                    {
                        ConsumeProduct(purchase);
                        
                        Debug.Log("Will close coin dialog");
						if (purchaseSuccessCallback != null)
						{
							purchaseSuccessCallback(true);
							purchaseSuccessCallback = null;
						}
                    }
                }
                else
                {
                    Debug.LogError("Purchase: Server Verification failed!");
                    if (purchaseSuccessCallback != null)
                    {
                        purchaseSuccessCallback(false);
                        purchaseSuccessCallback = null;
                    }
                }
            }
		);
	}
	
	protected override void PurchaseFailedEvent(int errorCode, string errorMessage)
	{
		Debug.LogException(new UnityException(name + " Failed to purchase! ErrorCode: " + errorCode + ", Error: " + errorMessage));
		if (purchaseSuccessCallback != null)
		{
			purchaseSuccessCallback(false);
			purchaseSuccessCallback = null;
		}
	}
	
	protected override void ConsumePurchaseSucceededEvent(Purchase purchase)
	{
        //We don't need to to do anything here, as all the coins are added on PurchaseSuccessEvent

        Debug.Log("Consume Purchase Succeeded Event");
        var verifiedProduct = ProductForIAPProduct(purchase.Sku);
        if(verifiedProduct == null)
        {
            Debug.Log("Bad Product for " + purchase.Sku);
            return;
        }

		string productName = verifiedProduct.name;
	}
	
	protected override void ConsumePurchaseFailedEvent(string error)
	{
		Debug.LogException(new UnityException(name + " Failed to consume! Error: " + error));
	}
	
	protected override void RestoreSucceededEvent()
	{
		Debug.Log ("RestoreSucceededEvent");


	}

	protected override void TransactionRestoredEvent(string sku)
	{
		Debug.Log ("RestoreSucceededEvent" + sku);

		if(sku == "Premium")
		{
			Spitfire.UserMethods.SetPremium(true);
		}

	}


	string GetStoreName()
	{
		string store;
		if(Ruzzle.Environment.Instance.androidMarket == Ruzzle.AndroidMarket.amazon)
		{
			store = OpenIAB_Android.STORE_AMAZON;
		}
		else
		{
			store = OpenIAB_Android.STORE_GOOGLE;
		}
		return store;
	}

	public bool IsProductAvailableInStore(string sku)
	{
		foreach (var product in storeDefinedProducts)
		{
			if (product.Sku.Equals(sku))
			{
				return true;
			}
		}
		return false;
	}

	public CommerceProduct ProductForIAPProduct(string sku)
	{
		CommerceProduct selectedProduct = null;
		//Find CommerceProduct from spitfire service
		var products =  CommerceMethods.GetAllIAPProducts;
		foreach (var product in products) 
		{
			if (product.name == sku)
			{
				selectedProduct = product;
				break;
			}
		}
		return selectedProduct;
	}
}
