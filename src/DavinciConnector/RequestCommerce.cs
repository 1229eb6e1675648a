/*
 * Request types for the commerce endpoints. Each APIAttribute gives the URI, description and
 * persisted flag that Davinci.SerializeRequest copies into the RawRequest, and the Request<T>
 * argument names the reply type.
 */
namespace DavinciConnector
{
	[APIAttribute ("commerce/purchase", description="Should be called whenever we buy somthing so the server can verify and save it to the user.", persisted=true)]
	public class RequestPurchase : Request<User> {
		public CommerceProduct product { get; set;    }
		public string currency         { get; set;    }
		public string receipt          { get; set;    }
		public string purchaseCurrency { get; set;    }
		public int purchasePrice       { get; set;    }
		public int level               { get; set;    }
		public string purchaseIntent   { get; set; }
		public string campaignKey      { get; set; }
		public RequestPurchase(): base() {}
	}

	[APIAttribute ("commerce/readDetails", description="Gets the available products from the server.")]
	public class RequestCommerceDetails : Request<CommerceDetails> {
		public string currency { get; set; }
		public RequestCommerceDetails(): base() {}
	}

	[APIAttribute ("commerce/getBalance", description="Get the logged in user's wallet for the chosen currency.")]
	public class RequestGetBalance : Request<CommerceWallet> {
		public string currency { get; set; }
		public int localAmount { get; set; }
		public RequestGetBalance (): base() {}
	}

	[APIAttribute ("commerce/exchangeRate", description = "returns exchange rate for currency", persisted = false)]
	public class RequestExchangeRate : Request<ExchangeRate> {
		public string purchaseCurrency { get; set; }
	}
}
