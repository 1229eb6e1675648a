/*
 * Shows a shop cell floating over this object while its feature is still locked, and hides it once
 * the feature is unlocked. UpdateState reuses a child ShopCellController or builds one from the
 * prefab, hooks its buy button's purchase event, then sets the cell up for the feature. A purchase
 * reruns UpdateState and notifies ancestors. forceHidden keeps the cell hidden even while the
 * feature is locked.
 */
using UnityEngine;
using Spitfire;
using DavinciConnector;
using UnityEngine.UI;

public class FloatingStoreCellToggler : MonoBehaviour {

	public GameObject shopCellPrefab;

	public GameFeature feature;
	public ShopCellController cellController;

	public bool forceHidden = false;

	public void OnWillShow() {
		UpdateState();
	}

	/// <summary>
	/// Check against the game state to decide whether to hide or show store cell
	/// </summary>
	public void UpdateState() {
		if(IsLocked()) {
			EnsureShopCell();
			cellController.SetAsFloating();
			cellController.SetCell(feature);
			if(forceHidden) {
				cellController.gameObject.SetActive(false);
			} else {
				cellController.gameObject.SetActive(true);
			}
		} else {
			if(cellController) {
				cellController.gameObject.SetActive(false);
			}
		}
	}

	private void EnsureShopCell() {
		// Check for one already preset
		if(!cellController) {
			// Only a cell obtained here or created below gets the purchase handler, so each newly
			// acquired cell is subscribed once.
			cellController = GetComponentInChildren<ShopCellController>();
			if(cellController) {
				cellController.buyButton.productPurchased += ProductPurchased;
			}
		}

		// Create a new one if one wasn't present
		if(!cellController) {
			GameObject go = Instantiate(shopCellPrefab);
			go.transform.SetParent(this.transform);

			RectTransform rect = go.transform as RectTransform;
			rect.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Centered anchors with a zero position put the cell in the middle of this object, and
			// ignoreLayout below keeps a parent layout group from moving it.
			rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
			rect.anchoredPosition = Vector2.zero;

			LayoutElement layout = go.GetComponent<LayoutElement>();
			layout.ignoreLayout = true;

			cellController = go.GetComponent<ShopCellController>();
			cellController.buyButton.productPurchased += ProductPurchased;
		}
	}

	public void SetForceHide(bool set) {
		forceHidden = set;
		if(cellController) {
			if(set || IsLocked() == false) {
				cellController.gameObject.SetActive(false);
			} else {
				cellController.gameObject.SetActive(true);
			}
		}
	}

	public bool IsLocked() {
		if(GameConfigurationMethods.IsFeatureUnlocked(feature)) {
			return false;
		} else {
			return true;
		}
	}

	private void ProductPurchased(CommerceProduct product) {
		// Product was purchased
		UpdateState();


		SendMessageUpwards("FeatureUnlocked", feature);
	}
}
