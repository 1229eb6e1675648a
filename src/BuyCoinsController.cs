/*
 * Builds the coin store list each time the view is about to show and destroys it when hidden. On
 * desktop it pairs the first five commerce products with the FacebookPayments coin packages by
 * position and shows local prices formatted for the user's currency. On mobile it keeps products
 * whose names are among five known SKUs and that have a store price from RuzzleIABManager. Each
 * row is a CoinPackController prefab instance tracked in cells so DestroyCells can remove it, and
 * the last row gets the bottom style. A successful mobile purchase logs the view stack and pops
 * the view.
 */
using System.Collections.Generic;
using DavinciConnector;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Fenlera.ViewController))]
public class BuyCoinsController : MonoBehaviour
{
	[SerializeField] private GameObject packPrefab;
	[SerializeField] private GameObject parentContent;
	[SerializeField] private Sprite coin_pack_1;
	[SerializeField] private Sprite coin_pack_2;
	[SerializeField] private Sprite coin_pack_3;
	[SerializeField] private Sprite coin_pack_4;
	[SerializeField] private Sprite coin_pack_5;
	[SerializeField] private Sprite bottomCell;
	[SerializeField] private Text headerTitle;

	//Desktop
	private FacebookPayments payments;

	/// <summary>
	/// Static so Open can push the view without a reference; set in Awake.
	/// </summary>
	private static RuzzleViewController s_viewController;
	
	/// <summary>
	/// Every instantiated pack row, so DestroyCells can remove them all.
	/// </summary>
	private List<GameObject> cells = new List<GameObject>();
	
	public static void Open()
	{
		Fenlera.NavigationManager.Instance.Push(s_viewController);
	}

	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
		// Registered once in Awake, so the list is rebuilt on every show.
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnHidden += OnHide;
	}

	private void OnWillShow()
	{
		if (!Ruzzle.Environment.IsMobile())
		{
			payments = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookPayments>();
		}
		// Removing old rows first stops repeated shows from stacking duplicate rows.
		DestroyCells();		
		PopulateCoinPacks();
		headerTitle.text = LocalizationManager.Localize( "COINS_POPUP_TITLE").ToUpper();
	}	

	private void OnHide()
	{
		DestroyCells();
	}

	#region Coin pack methods

	public void PopulateCoinPacks()
	{
		IList<CommerceProduct> products = Spitfire.CommerceMethods.GetCoinsProducts;
		
		if (!Ruzzle.Environment.IsMobile())
		{			
			// Reads products[i] and payments.coinPackages[i] for i from 0 to 4, so both lists are
			// matched by position.
			for (int i = 0; i < 5; i++)
			{   
				CommerceProduct product = products[i];
				
				FacebookPayments.CoinPackage coinPack = payments.coinPackages[i];
				GameObject tempObject = (GameObject) Instantiate(packPrefab, Vector3.zero, Quaternion.identity);

				tempObject.transform.SetParent(parentContent.transform, false);
				// The local price is formatted with the currency data for the user's currency.
				tempObject.GetComponent<CoinPackController>().CreateCoinPack(GetTitleText(product.name), payments.FormatPrice(coinPack.localPrice, payments.currencyDataTable[payments.userCurrency]), GetImageName(product.name), product, coinPack);																
			
				cells.Add(tempObject);
			}	
		}
		else
		{
			foreach (CommerceProduct product in products)
			{
				// Names outside the five known SKUs are skipped.
				if (!ProductSupported(product.name))
				{
					continue;
				}
				string formattedPrice = GetCost(product.name);
				
				// A null price (store not initialised) or an empty one skips the product.
				if (string.IsNullOrEmpty(formattedPrice))
				{
					continue;
				}
				
				GameObject tempObject = (GameObject) Instantiate(packPrefab, Vector3.zero, Quaternion.identity);

				tempObject.transform.SetParent(parentContent.transform, false);
				tempObject.GetComponent<CoinPackController>().CreateCoinPackMobile(GetTitleText(product.name), GetDescriptionText(product.name), GetCost(product.name), GetImageName(product.name), product, PurchaseDone);																
			
				cells.Add(tempObject);				
			}
		}
		
		// Guards the empty case, where no product passed the filters.
		if (cells.Count > 0)
		{
			SetLastCellBackground(cells[cells.Count-1].GetComponent<CoinPackController>());				
		}
	}
	
	public void DestroyCells()
	{
		foreach (GameObject cell in cells)
		{
			Destroy(cell);
		}
		cells.Clear();
	}
	
	private void PurchaseDone(bool success)
	{
		if (success)
		{
			// The navigation manager is cast to RuzzleNavigationManager to record the current view
			// stack.
			var tv = TrackVars.Create().Add("ViewStack", ((RuzzleNavigationManager) Fenlera.NavigationManager.Instance).GetStackOfViewControllersAsString());
			Spitfire.DavinciEvents.LogEvent2("CoinPurchaseDone", tv);
			ClosePopup();
		}
	}
	
	public void ClosePopup()
	{
		Fenlera.NavigationManager.Instance.Pop();
	}
	
	//SKU = name
	private string GetCost(string sku)
	{
		// Returns null until the IAB manager is initialised, so every mobile product is skipped.
		if (!RuzzleIABManager.instance.IsInited())
		{
			return null;
		}
		return RuzzleIABManager.instance.GetStorePrice(sku);
	}
	
	#region Prop pack configuration index
	
	/// <summary>
	/// Maps each known SKU to its localized title; any other name gives an empty string.
	/// </summary>
	private string GetTitleText(string name)
	{
		switch (name)
		{
			case "RuzzleCoinStack1":
				return LocalizationManager.Localize("FEATURE_COINPACK1_NAME");
			case "RuzzleCoinStack2":
				return LocalizationManager.Localize("FEATURE_COINPACK2_NAME");
			case "RuzzleCoinStack3":
				return LocalizationManager.Localize("FEATURE_COINPACK3_NAME");
			case "RuzzleCoinStack4":
				return LocalizationManager.Localize("FEATURE_COINPACK4_NAME");
			case "RuzzleCoinStack5":
				return LocalizationManager.Localize("FEATURE_COINPACK5_NAME");

		}
		return string.Empty;
	}
	
	/// <summary>
	/// Sprite for each known SKU; unknown names give null.
	/// </summary>
	private Sprite GetImageName(string name)
	{
		switch (name)
		{
			case "RuzzleCoinStack1":
				return coin_pack_1;
			case "RuzzleCoinStack2":
				return coin_pack_2;
			case "RuzzleCoinStack3":
				return coin_pack_3;
			case "RuzzleCoinStack4":
				return coin_pack_4;
			case "RuzzleCoinStack5":
				return coin_pack_5;
		}
		return null;
	}
	
	/// <summary>
	/// Packs 4 and 5 carry the ad-free description; the others have none.
	/// </summary>
	private string GetDescriptionText(string name)
	{
		switch (name)
		{
			case "RuzzleCoinStack1":
				return string.Empty;
			case "RuzzleCoinStack2":
				return string.Empty;
			case "RuzzleCoinStack3":
				return string.Empty;
			case "RuzzleCoinStack4":
				return LocalizationManager.Localize("FEATURE_COINPACK_ADFREE_DESCRIPTION");
			case "RuzzleCoinStack5":
				return LocalizationManager.Localize("FEATURE_COINPACK_ADFREE_DESCRIPTION");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Whitelist of the five SKUs the mobile list may show.
	/// </summary>
	private bool ProductSupported(string name)
	{
		switch (name)
		{
			case "RuzzleCoinStack1":
				return true;
			case "RuzzleCoinStack2":
				return true;
			case "RuzzleCoinStack3":
				return true;
			case "RuzzleCoinStack4":
				return true;
			case "RuzzleCoinStack5":
				return true;
		}
		return false;
	}
	
	#endregion

	//Give the last cell a bit of padding and the bottom background
	public void SetLastCellBackground(CoinPackController lastCell)
	{
		// Preferred height 130 gives the final row its extra padding.
		lastCell.GetComponent<LayoutElement>().preferredHeight = 130;
		lastCell.GetComponent<Image>().sprite = bottomCell;
	}
	
	#endregion
}
