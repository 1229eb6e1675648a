/*
 * One coin pack row. Both Create methods fill the labels and image and keep the product; the
 * desktop one also keeps the Facebook coin package, and the mobile one keeps a completion
 * callback. BuyCoinPack sends the click to the IAB manager on mobile, passing that callback, or to
 * FacebookPayments.OnBuyCoins on desktop.
 */
using System;
using DavinciConnector;
using UnityEngine;
using UnityEngine.UI;

public class CoinPackController : MonoBehaviour
{
    public Image image;
    public Text amount;
    public Text title;
    public Text description;
	public Text buttonText;
    public FacebookPayments.CoinPackage coinPackage;

	//Desktop
	private CommerceProduct product;

	//Mobile
    private Action<bool> callback;

	public void CreateCoinPack(string title, string button, Sprite sprite, CommerceProduct product, FacebookPayments.CoinPackage coinPack)
	{
	    this.title.text = title;
	    // The amount label shows the product's wallet amount.
	    amount.text = product.walletAmount.amount.ToString();
	    buttonText.text = button;
		image.sprite = sprite;
		this.coinPackage = coinPack;
		this.product = product;
	}

	public void CreateCoinPackMobile(string title, string description, string button, Sprite sprite, CommerceProduct product, Action<bool> callback)
	{
		this.callback = callback;
	    this.title.text = title;
		this.description.text = description;
	    amount.text = product.walletAmount.amount.ToString();
	    buttonText.text = button;
		image.sprite = sprite;
		this.product = product;
	}

	public void BuyCoinPack()
	{
		if(Ruzzle.Environment.IsMobile())
		{
			RuzzleIABManager.instance.PurchaseProduct(product.name, callback);
		}
		else
		{
			// The desktop path uses coinPackage, which is set by CreateCoinPack.
			var fbGo = GameObject.FindGameObjectWithTag("Facebook");    
			var facebookPayments = fbGo.GetComponent<FacebookPayments>();
			facebookPayments.OnBuyCoins(coinPackage, product);  	

		}    
	}

}
