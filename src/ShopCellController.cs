/*
 * Fills a shop table cell for one game feature. Text, icon and background come from the feature's
 * info, then special cases may swap in an upgrade feature whose product drives the unlock ribbon
 * and the buy button. The feature stored by SetCell stays the one passed in, and BuyButtonPressed
 * reports it through buyButtonEvent when the buy button is clicked. SetCellToInkRefill reuses the
 * stored feature but points the buy button at an ink product sized to the missing amount.
 * SetAsNormal, SetAsBottom and SetAsFloating change only the cell's own background.
 */
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using Spitfire;
using DavinciConnector;

public class ShopCellController : TableViewCell {

	/// <summary>
	/// Heights for the colour background: shorter on the bottom cell, as applied by SetAsBottom and
	/// SetAsNormal.
	/// </summary>
	const float heightColorBGBottom = 310.0f;
	const float heightColorBGNormal = 330.0f;

	public Sprite normalCellBG;
	public Sprite bottomCellBG;

	public Text titleText;
	public Text subtitleText;
	public Text descriptionText;

	public Image iconImage;
	public BuyButtonController buyButton;

	public Button restoreButton;

	public Image unlockRibbon;
	public Text unlockRibbonText;

	public Text restoreButtonText;

	public Image colorBackground;

	public delegate void BuyButtonPressedEvent(GameFeature feature);
	public event BuyButtonPressedEvent buyButtonEvent;

	GameFeature feature;

	public void Start() {
		// The listener is added in Start, so buyButtonEvent is raised only for clicks after the
		// cell has started.
		buyButton.GetButton().onClick.AddListener(BuyButtonPressed);
	}

	public void SetCell(GameFeature feature) {
		this.feature = feature;
	
		FeatureInfo info = GameConfigurationMethods.GetFeatureInfoForFeature(feature);

		// Setup standard ui
		SetCellInfo(info);

		// Bunch of special cases for things that aren't the default
		feature = HandleSpecialCases(feature, info);

		CommerceProduct product = GameConfigurationMethods.GetProductForFeature(feature);
		HandleUnlockRibbon(product, feature);
		HandleRestoreButton(feature);
		HandleBuyButton(feature, product);
	}
	public void SetCellToInkRefill(int missingInk) {
		// The stored feature is used as is, so SetCell must have run first, and HandleSpecialCases
		// below writes its result back into the field.
		feature = this.feature;
	
		FeatureInfo info = GameConfigurationMethods.GetFeatureInfoForFeature(feature);

		titleText.text = string.Format(LocalizationManager.Localize("YOU_NEED_MORE_INK_POPUP_TEXT"), missingInk);


		// Bunch of special cases for things that aren't the default
		feature = HandleSpecialCases(feature, info);

		CommerceProduct product = GameConfigurationMethods.GetProductForFeature(feature);
		HandleUnlockRibbon(product, feature);
		HandleRestoreButton(feature);

		// The third argument makes the buy button wait for the ink wallet refresh before it
		// reports the purchase.
		buyButton.SetToProduct(CommerceMethods.GetInkProduct(missingInk), true, true);
	}

	private void SetCellInfo(FeatureInfo featureInfo) {
		titleText.text = LocalizationManager.Localize(featureInfo.title != null ? featureInfo.title : string.Empty);

		if(subtitleText != null) {
			subtitleText.text = LocalizationManager.Localize(featureInfo.subtitle != null ? featureInfo.subtitle : string.Empty);
			subtitleText.color = featureInfo.colorText;
		}
		
		if(descriptionText != null) {
			descriptionText.text = LocalizationManager.Localize(featureInfo.description != null ? featureInfo.description : string.Empty);
		}

		if(iconImage != null) {
			iconImage.sprite = featureInfo.icon;
		}

		if(colorBackground != null) {
			colorBackground.sprite = featureInfo.background;
		}
	}

	private void HandleUnlockRibbon(CommerceProduct product, GameFeature feature) {
		// The bottle check comes first, so a product the current ink bottle can't buy shows the
		// required upgrade even when its level has been reached.
		if(product != null && CommerceMethods.CanBuyWithCurrentBottle(product) == false) {
			// Locked due to current ink bottle
			unlockRibbon.gameObject.SetActive(true);
			GameFeature reqFeature = CommerceMethods.GetRequiredBottleUpgradeForProduct(product);
			FeatureInfo reqInfo = GameConfigurationMethods.GetFeatureInfoForFeature(reqFeature);

			unlockRibbonText.text = string.Format(LocalizationManager.Localize("FEATURE_REQUIRES"), LocalizationManager.Localize(reqInfo.title != null ? reqInfo.title : string.Empty));

		}else if(GameConfigurationMethods.IsFeatureAvailable(feature)) {
			// Ribbon is hidden
			unlockRibbon.gameObject.SetActive(false);
		} else {
			unlockRibbon.gameObject.SetActive(true);
			unlockRibbonText.text = string.Format(LocalizationManager.Localize("RIBBON_TEXT_LONG"), GameConfigurationMethods.GetLevelForFeature(feature));
		}
	}

	private void HandleRestoreButton(GameFeature feature) {
		if(restoreButton != null) {
			restoreButton.gameObject.SetActive(false);
		}
	}

	private void HandleBuyButton(GameFeature feature, CommerceProduct featureProduct) {
		// Ink refills stay enabled and wait for the ink wallet refresh. Other products are enabled
		// only when the feature is available and the bottle allows it, and a feature with no
		// product is shown as free.
		if(feature == GameFeature.RefillInk) {
			if(CommerceMethods.IsInkBottleFull()) {
				buyButton.SetFull();
			}else{
				buyButton.SetToProduct(CommerceMethods.GetInkProduct(), true, true);
			}
		} else if(featureProduct != null) {
			
			buyButton.SetToProduct(featureProduct, GameConfigurationMethods.IsFeatureAvailable(feature) && CommerceMethods.CanBuyWithCurrentBottle(featureProduct));
		}else{
			buyButton.SetFree();
		}
	}

	private GameFeature HandleSpecialCases(GameFeature feature, FeatureInfo featureInfo) {
		switch(feature) {
			case GameFeature.InkBottleUpgrade:
			{
				GameFeature inkFeature = CommerceMethods.GetInkBottleUpgradeFeature();
				FeatureInfo inkInfo = GameConfigurationMethods.GetFeatureInfoForFeature(inkFeature);
				CommerceProduct inkProduct = GameConfigurationMethods.GetProductForFeature(inkFeature);
				int bottleCounts = 0;
				if(inkProduct != null) {
					// A missing product or an unparsable config leaves bottleCounts at 0.
					int.TryParse(inkProduct.config, out bottleCounts);
				}
				titleText.text = LocalizationManager.Localize(inkInfo.title != null ? inkInfo.title : string.Empty);
				if(subtitleText != null) {
					subtitleText.text = string.Format(LocalizationManager.Localize(featureInfo.subtitle != null ? featureInfo.subtitle : string.Empty), bottleCounts);
				}
				return inkFeature;
			}

			case GameFeature.TileUpgrade:
			{
				GameFeature tileFeature = CommerceMethods.GetTileUpgradeFeature();
				FeatureInfo tileInfo = GameConfigurationMethods.GetFeatureInfoForFeature(tileFeature);
				CommerceProduct tileProduct = GameConfigurationMethods.GetProductForFeature(tileFeature);
				double boost = 0.0;
				if(tileProduct != null) {
					double.TryParse(tileProduct.config, out boost);
				}

				if(iconImage != null) {
					iconImage.sprite = tileInfo.icon;
				}
				titleText.text = LocalizationManager.Localize(tileInfo.title != null ? tileInfo.title : string.Empty);
				if(subtitleText != null) {
					// The config holds a multiplier: 1.25 gives (int)125 - 100 = 25. A missing or
					// unparsable config leaves boost at 0 and shows -100.
					subtitleText.text = string.Format(LocalizationManager.Localize(featureInfo.subtitle != null ? featureInfo.subtitle : string.Empty), (int)(boost * 100) - 100);
				}
				return tileFeature;
			}
		}
		// Other features pass through unchanged.
		return feature;

	}

	void BuyButtonPressed() {
		if(buyButtonEvent != null) {
			buyButtonEvent(feature);
		}
	}

	public void SetAsFloating() {
		// Hides the cell's own background image so the floating cell shows only its content.
		GetComponent<Image>().enabled = false;
	}

	public void SetAsBottom() {
		GetComponent<Image>().sprite = bottomCellBG;

		if(colorBackground != null) {
			colorBackground.rectTransform.sizeDelta = new Vector2(colorBackground.rectTransform.sizeDelta.x, heightColorBGBottom);
		}
	}

	public void SetAsNormal() {
		GetComponent<Image>().sprite = normalCellBG;

		if(colorBackground != null) {
			colorBackground.rectTransform.sizeDelta = new Vector2(colorBackground.rectTransform.sizeDelta.x, heightColorBGNormal);
		}
	}

	public void OnRestoreClicked() {
		RuzzleIABManager.instance.RestoreLegacyPremium();
	
	}

	public void OnRemoveClicked() {
	}

	public void RemoveInkWalletEvent() {
		// Passes through to the buy button so the owner can unsubscribe it from ink wallet
		// refreshes.
		buyButton.RemoveInkWalletEvent();
	}
}
