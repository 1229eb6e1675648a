/*
 * Drives one purchasable booster button. SetupBoosterButton reads the stored activation flag and
 * the product's price, then shows either the price or a checkmark. A press buys the booster with
 * currency code "6" when the player can afford it, or opens BuyInkController and retries through
 * RefillInkDone. BoosterPurchaseCompleted saves the purchase and fires onBoosterActivated. A
 * screen calls IsActivated and UseBooster to consume the booster.
 */
#pragma warning disable 0649

using Fenlera;
using System;
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using Spitfire;

public class BoosterButton : MonoBehaviour
{
	[SerializeField]
	private Image m_checkmark;

    [SerializeField]
    private Text m_priceText;

	[SerializeField]
	private Image m_currencyIcon;

	[SerializeField]
	private string m_boosterName;

	/// <summary>
	/// Local copy of the stored flag: 1 means activated, 0 means not. IsActivated and
	/// SetupBoosterButton reload it from FilePersistantManager.
	/// </summary>
	private int m_activated = 0;

	public delegate void OnBoosterActivated ();
	public OnBoosterActivated onBoosterActivated;

    public bool IsActivated()
    {
		m_activated = FilePersistantManager.IsBoosterActivated(m_boosterName);

        return m_activated == 1;
    }

    public void SetupBoosterButton()
    {
		m_activated = FilePersistantManager.IsBoosterActivated(m_boosterName);
		
		var product = CommerceMethods.GetProductWithName(m_boosterName);

        if (product != null)
        {

            foreach (CommercePrice price in product.prices)
            {

                // When several prices match, the last one written wins.
                if (price.currency.ToString().Equals("6"))
                {
                    m_priceText.text = price.amount.ToString();
                }
            }
        }

        if (m_activated > 0)
        {
            m_checkmark.gameObject.SetActive(true);

            m_priceText.enabled = false;
            m_currencyIcon.enabled = false;

            GetComponent<Button>().interactable = false;
        }
        else
        {
            m_checkmark.gameObject.SetActive(false);

            m_priceText.enabled = true;
            m_currencyIcon.enabled = true;

            GetComponent<Button>().interactable = true;
        }
	}

	public void BoosterButtonPressed()
	{
        // The flag is set to 1 before buying, so a second press is ignored while this one runs.
        if(m_activated != 1)
		{
			m_activated = 1;

			var product = CommerceMethods.GetProductWithName(m_boosterName);

            if (product != null)
            {			
            	if (CommerceMethods.CanAffordProduct(product, "6"))
				{
                    CommerceMethods.PurchaseProduct(product, "6", null);
                    // PurchaseProduct gets no callback, so completion is reported at once instead
                    // of after the purchase.
                    BoosterPurchaseCompleted(true);
                }
                else
                {
                    BuyInkController.SetProductDetails(true, product, RefillInkDone);
                    BuyInkController.Open();
                    // Reset so that the retry through RefillInkDone passes the guard above.
                    m_activated = 0;
                }
            }
		}
	}

    /// <summary>
    /// Ignores the product it is given and reruns the whole press flow for this button's own
    /// product.
    /// </summary>
    public void RefillInkDone(CommerceProduct product)
    {
        BoosterButtonPressed();
    }

	public void BoosterPurchaseCompleted(bool successful)
	{
		if (successful)
		{
			m_activated = 1;
			m_checkmark.gameObject.SetActive(true);

            m_priceText.enabled = false;
            m_currencyIcon.enabled = false;

			// Update local storage to show the booster is activated
			FilePersistantManager.SetBoosterPurchased(m_boosterName);

			GetComponent<Button>().interactable = false;

            if (onBoosterActivated != null)
            {
                onBoosterActivated();
            }
        }
		else
		{
			m_activated = 0;
        } 
	}

    /// <summary>
    /// Only records the use in storage. m_activated keeps its value until IsActivated or
    /// SetupBoosterButton reloads it.
    /// </summary>
    public void UseBooster()
    {
		FilePersistantManager.SetBoosterUsed(m_boosterName);
    }
}
