using UnityEngine;
using UnityEngine.UI;
using Spitfire;
using DavinciConnector;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(CanvasGroup))] 
public class BuyButtonController : MonoBehaviour {

	public Text priceText;
	public Text purchasedText;

	public Image priceImage;
	public Sprite coinSprite;
	public Sprite inkSprite;

	public float disabledAlpha = 0.5f;

	public delegate void ProductPurchasedEvent(CommerceProduct product);
	public event ProductPurchasedEvent productPurchased;

	Button button;
	CanvasGroup canvasGroup;
	CommerceProduct product;
	CommercePrice price;

	bool waitForInkWallet;
	bool purchaseSuccessful;

	// Use this for initialization
	void Awake () {
		button = GetComponent<Button>();
		canvasGroup = GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// Currency "3" is a real-money store purchase, "1" coins and "6" ink; when the player is
	/// short, ink opens the ink refill with a retry callback and coins opens the coin store.
	/// </summary>
	public void BuyProduct() {
		if( product != null && price != null) {
			if(CommerceMethods.CanAffordProduct(product, price.currency.ToString())) {
				if(price.currency.ToString().Equals("3")) {
					// The button is disabled before the purchase starts so it cannot be pressed
					// twice; ProductPurchase or InkWalletUpdated enables it again.
					SetAvailable(false);
					RuzzleIABManager.instance.PurchaseProduct(product.name, ProductPurchase);
				} else {
					CommerceMethods.PurchaseProduct(product, price.currency.ToString(), ProductPurchase);
					SetAvailable(false);
				}
			}else{
				if(price.currency.ToString().Equals("6")) { // Ink
					BuyInkController.SetProductDetails(true, product, RefillInkDone);
					BuyInkController.Open();
				} else if(price.currency.ToString().Equals("1")) { // Coin
					BuyCoinsController.Open();
				}
			}
		}
	}

	/// <summary>
	/// Called once ink has been refilled, so the same purchase is retried and re-checked for
	/// affordability.
	/// </summary>
	public void RefillInkDone(CommerceProduct product) {
		BuyProduct();
	}

	/// <summary>
	/// Callback for when the purchase was accepted or failed
	/// </summary>
	/// <param name="successful">Was the purchase successful</param>
	public void ProductPurchase(bool successful) {
		Debug.Log("Purchased succeeded callback: " + successful);
		purchaseSuccessful = successful;

		// For ink-wallet buttons the result is only stored here; InkWalletUpdated enables the
		// button and raises productPurchased once the wallet refreshes.
		if(!waitForInkWallet) {
			SetAvailable(true);

			if(successful && product != null) {
				productPurchased(product);
			}
		}
	}

	void InkWalletUpdated(CommerceWallet wallet) {
		if(purchaseSuccessful && product != null) {
			SetAvailable(true);
			productPurchased(product);
		}
	}

	/// <summary>
	/// Get the Buttons UI element
	/// </summary>
	public Button GetButton() {
		return button;
	}

	/// <summary>
	/// Configures the button to represent a specifc product
	/// </summary>
	/// <param name="product">Specific product to represent</param>
	/// <param name="available">access grantid</param>
	/// <param name="canBuyMultiple">Show the price even if the product is owned</param>
	public void SetToProduct(CommerceProduct product, bool available, bool waitForInkWallet=false, bool canBuyMultiple=false) {
		this.product = product;

		// Subscribes to the ink wallet event only on a change of mode, so repeated calls never add
		// a handler twice.
		if(waitForInkWallet && !this.waitForInkWallet) {
			this.waitForInkWallet = true;
			CommerceMethods.InkWalletRefreshedEvent += InkWalletUpdated;
		} else if(!waitForInkWallet && this.waitForInkWallet) {
			this.waitForInkWallet = false;
			CommerceMethods.InkWalletRefreshedEvent -= InkWalletUpdated;
		}

		// A product already owned shows as purchased unless canBuyMultiple asks for the price
		// anyway; only the first price is used.
		if(!UserMethods.HasInventory(product.name) || canBuyMultiple) {
			SetToCommercePrice(product.prices[0]);

			if (product.prices [0].currency.ToString ().Equals ("3")) {
				// Real-money prices come from the store as text; this is null while the store is
				// not initialised.
				priceText.text = GetIAPCost (product.name);
			}

			SetAvailable(available);
		}else{
			SetPurchased();
		}
	}

	/// <summary>
	/// Sets the button to a specifc price
	/// </summary>
	/// <param name="amount">Amount of currency</param>
	/// <param name="currencyId">Type of currency.</param>
	public void SetToPrice(long amount, int currencyId) {
		priceText.text = amount.ToString ();
		purchasedText.gameObject.SetActive(false);
		priceText.gameObject.SetActive(true);
		
		if (currencyId.ToString().Equals("1")) { // coin
			priceImage.sprite = coinSprite;
			priceImage.gameObject.SetActive(true);
		} else if(currencyId.ToString().Equals("6")) { // ink
			priceImage.sprite = inkSprite;
			priceImage.gameObject.SetActive(true);
		} else {
			priceImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the button to a specifc price
	/// </summary>
	/// <param name="price">Store's decription of price</param>
	public void SetToCommercePrice(CommercePrice price) {
		this.price = price;

		purchasedText.gameObject.SetActive(false);
		priceText.gameObject.SetActive(true);

		
		priceText.text = price.amount.ToString ();
		if (price.currency.ToString().Equals("1")) { // coin
			priceImage.sprite = coinSprite;
			priceImage.gameObject.SetActive(true);
		} else if(price.currency.ToString().Equals("6")) { // ink
			priceImage.sprite = inkSprite;
			priceImage.gameObject.SetActive(true);
		} else {
			priceImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the button to a purchased state.
	/// </summary>
	public void SetPurchased() {
		purchasedText.text = LocalizationManager.Localize("STORE_BUTTON_PURCHASED");
		purchasedText.gameObject.SetActive(true);
		priceText.gameObject.SetActive(false);
		priceImage.gameObject.SetActive(false);
		SetAvailable(false);
	}

	/// <summary>
	/// Sets the button state to be free
	/// </summary>
	public void SetFree() {
		purchasedText.text = LocalizationManager.Localize("WALLPAPER_BUTTON_FREE");
		purchasedText.gameObject.SetActive(true);
		priceText.gameObject.SetActive(false);
		priceImage.gameObject.SetActive(false);
		// Clearing product and price makes BuyProduct do nothing for a free item.
		product = null;
		price = null;
		SetAvailable(true);
	}

	/// <summary>
	/// Sets the button to a full state
	/// </summary>
	public void SetFull() {
		purchasedText.text = LocalizationManager.Localize("STORE_BUTTON_FULL");
		purchasedText.gameObject.SetActive(true);
		priceText.gameObject.SetActive(false);
		priceImage.gameObject.SetActive(false);
		SetAvailable(false);
	}

	/// <summary>
	/// Change the state of the button to be enabled or disabled
	/// </summary>
	/// <param name="available">If set to <c>true</c> available.</param>
	public void SetAvailable(bool available) {
		button.interactable = available;

		if(available) {
			canvasGroup.alpha = 1.0f;
		} else {
			canvasGroup.alpha = disabledAlpha;
		}
	}

	/// <summary>
	/// Removes the ink wallet handler so the static event does not keep this button alive.
	/// </summary>
	public void RemoveInkWalletEvent() {
		CommerceMethods.InkWalletRefreshedEvent -= InkWalletUpdated;
	}

	private string GetIAPCost( string sku ) {
		if (!RuzzleIABManager.instance.IsInited ()) {
			return null;
		}
		string cost = RuzzleIABManager.instance.GetStorePrice (sku);
		return cost;
	}
}
