/*
 * Shows the ink store either as a single refill offer for a product the player cannot afford or as
 * three fixed feature rows. Callers choose the mode through SetProductDetails before Open, because
 * OnWillShow reads isInkRefill and productToAfford when the view shows, and OnHide resets them.
 * Each row's buy button reports to ProductPurchased, which logs the purchase with the view stack.
 * Refill mode then closes the view and notifies the caller; list mode rebuilds the rows.
 */
using System.Collections.Generic;
using DavinciConnector;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Fenlera.ViewController))]
public class BuyInkController : MonoBehaviour
{
    public GameObject inkPrefab;
    public GameObject inRefillPrefab;
    public GameObject parentContent;
	public Sprite store_icon_ink_bottle_large;
	public Sprite store_icon_ink_drop_large;
    public Sprite bottomCell;
    public Text headerText;

    public bool isInkRefill;
    /// <summary>
    /// The product whose missing ink the refill cell offers; read in OnWillShow.
    /// </summary>
    public CommerceProduct productToAfford;
    /// <summary>
    /// Called with the bought product in refill mode; cleared on hide.
    /// </summary>
    public OnProductPurchased onProductPurchased;

    public delegate void OnProductPurchased(CommerceProduct product);

    /// <summary>
    /// Static so the static Open and SetProductDetails can reach the instance; set in Awake.
    /// </summary>
    private static RuzzleViewController s_viewController;
    
    private List<GameObject> cells = new List<GameObject>();

    public static void Open()
    {
        Fenlera.NavigationManager.Instance.Push(s_viewController);
    }

    /// <summary>
    /// Writes into the BuyInkController beside the static view controller, so Awake must have run
    /// first.
    /// </summary>
    public static void SetProductDetails(bool isInkRefill, CommerceProduct productToAfford, OnProductPurchased onProductPurchased)
    {
        s_viewController.GetComponent<BuyInkController>().isInkRefill = isInkRefill;
        s_viewController.GetComponent<BuyInkController>().productToAfford = productToAfford;
        s_viewController.GetComponent<BuyInkController>().onProductPurchased = onProductPurchased;
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    private void OnWillShow()
    {
        DestroyCells();

        // The mode decides both the rows and the header key.
        if (isInkRefill)
        {
            PopulateInkRefill(productToAfford);
            headerText.text = LocalizationManager.Localize("YOU_NEED_MORE_INK_POPUP_TITLE");
        }
        else
        {
            PopulateInkPacks();
            headerText.text = LocalizationManager.Localize("INK_POPUP_TITLE");
        }
    }

    private void OnHide()
    {
        DestroyCells();

        // Reset so a later Open without SetProductDetails shows the pack list.
        isInkRefill = false;
        productToAfford = null;
        onProductPurchased = null;
    }

    public void PopulateInkPacks ()
    {
        CreateInkCell(Spitfire.GameFeature.RefillInk);
        CreateInkCell(Spitfire.GameFeature.InkBottleUpgrade);
        CreateInkCell(Spitfire.GameFeature.TileUpgrade);

        //Mark the last cell as bottom and give it a bit of padding
        cells[cells.Count-1].GetComponent<ShopCellController>().SetAsBottom();
        cells[cells.Count-1].GetComponent<LayoutElement>().preferredHeight = 130;
    }

    public void PopulateInkRefill(CommerceProduct product)
    {
        GameObject temp = (GameObject)Instantiate(inRefillPrefab, Vector3.zero, Quaternion.identity);
        temp.transform.SetParent(parentContent.transform, false);
        // The cell shows the ink amount CommerceMethods finds missing for the product.
        temp.GetComponent<ShopCellController>().SetCellToInkRefill(Spitfire.CommerceMethods.MissingInkForProduct(product));
        temp.GetComponent<ShopCellController>().buyButton.productPurchased += ProductPurchased;

        cells.Add(temp);
        temp.GetComponent<ShopCellController>().SetAsBottom();
        // The single refill cell is taller than the 130 used for the pack list's last row.
        temp.GetComponent<LayoutElement>().preferredHeight = 160;
    }

    private void CreateInkCell(Spitfire.GameFeature feature)
    {
        GameObject temp = (GameObject)Instantiate(inkPrefab, Vector3.zero, Quaternion.identity);
        temp.transform.SetParent(parentContent.transform, false);
        temp.GetComponent<ShopCellController>().SetCell(feature);
        temp.GetComponent<ShopCellController>().buyButton.productPurchased += ProductPurchased;
        cells.Add(temp);
    }

    public void ClosePopup()
    {
        Fenlera.NavigationManager.Instance.Pop();
    }

    private void ProductPurchased(CommerceProduct product)
    {
        var tv = TrackVars.Create().Add("ViewStack", ((RuzzleNavigationManager) Fenlera.NavigationManager.Instance).GetStackOfViewControllersAsString());
        Spitfire.DavinciEvents.LogEvent2("InkPurchaseDone", tv);

        if (isInkRefill)
        {
            // Refill mode closes the view and then calls back, if a callback was given.
            ClosePopup();

            if (onProductPurchased != null)
            {
                onProductPurchased(product);
            }
        }
        else
        {
            // List mode rebuilds the rows in place so they reflect the purchase.
            DestroyCells();
            PopulateInkPacks();
        }
    }

    public void DestroyCells()
    {
        foreach (GameObject cell in cells)
        {
            // Each cell detaches its wallet event before Destroy, which Unity carries out at the
            // end of the frame.
            cell.GetComponent<ShopCellController>().RemoveInkWalletEvent();
            Destroy(cell);
        }
        cells.Clear();
    }
    

}
