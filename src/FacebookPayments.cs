using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using DavinciConnector;

/// <summary>
/// Coin purchases through Facebook's canvas payments, for the builds that are not mobile. The
/// packages and their prices in US dollars are set in the scene; once the player's currency is
/// known, each package gets its price in that currency. A paid order is verified by the game
/// server like a store receipt.
/// </summary>
public class FacebookPayments : MonoBehaviour {

	[Serializable]
	public class CoinPackage
	{
		public string productURL;
		public double usdPrice;
		public double localPrice;
	}

	public List<CoinPackage> coinPackages = new List<CoinPackage>();
	public Dictionary<string, FacebookCurrencyModel> currencyDataTable = new Dictionary<string, FacebookCurrencyModel>();
	public string userCurrency = "USD";

	void Awake()
	{
		FacebookCurrencyModel dollars = new FacebookCurrencyModel();
		dollars.currency = userCurrency;
		dollars.usdExchangeInverse = 1.0;
		SetUserCurrency(dollars);
	}

	void Start()
	{
		if (FB.IsLoggedIn)
		{
			FB.API("/me?fields=currency", HttpMethod.GET, ReceiveCurrency);
		}
	}

	/// <summary>
	/// Facebook answers {"currency": {"user_currency": "SEK", "usd_exchange_inverse": 9.5}}.
	/// </summary>
	private void ReceiveCurrency(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("currency"))
		{
			return;
		}
		var currencyData = result.ResultDictionary["currency"] as IDictionary<string, object>;
		if (currencyData == null || !currencyData.ContainsKey("user_currency") || !currencyData.ContainsKey("usd_exchange_inverse"))
		{
			return;
		}
		FacebookCurrencyModel model = new FacebookCurrencyModel();
		model.currency = currencyData["user_currency"] as string;
		model.usdExchangeInverse = Convert.ToDouble(currencyData["usd_exchange_inverse"], System.Globalization.CultureInfo.InvariantCulture);
		SetUserCurrency(model);
	}

	private void SetUserCurrency(FacebookCurrencyModel model)
	{
		userCurrency = model.currency;
		currencyDataTable[model.currency] = model;
		foreach (CoinPackage coinPackage in coinPackages)
		{
			coinPackage.localPrice = coinPackage.usdPrice * model.usdExchangeInverse;
		}
	}

	public string FormatPrice(double localPrice, FacebookCurrencyModel currency)
	{
		return localPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currency.currency;
	}

	/// <summary>
	/// Opens Facebook's payment dialog for the package; a paid order is sent to the game server,
	/// which adds the coins.
	/// </summary>
	public void OnBuyCoins(CoinPackage coinPackage, CommerceProduct product)
	{
		FB.Canvas.Pay(coinPackage.productURL, "purchaseitem", 1, callback: delegate(IPayResult result) {
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("Facebook payment not made: " + (result.Cancelled ? "cancelled" : result.Error));
				return;
			}

			object paymentId;
			result.ResultDictionary.TryGetValue("payment_id", out paymentId);
			int price = Mathf.RoundToInt((float)(coinPackage.localPrice * 100));
			Spitfire.CommerceMethods.VerifyCoinsInAppPurchase(product, Convert.ToString(paymentId, System.Globalization.CultureInfo.InvariantCulture), price, userCurrency, 1, delegate(bool success) {
				Debug.Log("Facebook payment verified: " + success);
			});
		});
	}
}
