/*
 * Fills a store popup with one cell per supported chip pack and closes the popup once a purchase
 * completes. Awake stores the view controller in a static field, so the static Open can push the
 * popup from anywhere once an instance has woken. Each time the view will show, old cells are
 * destroyed and rebuilt from the current product list, and hiding destroys them again. Pack names
 * are mapped by three parallel switches to support, localized description and icon. A product must
 * therefore be added to all three switches to appear with full data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fenlera;
using Spitfire;
using UnityEngine.UI;
using DavinciConnector;

[RequireComponent(typeof(ViewController))]
public class BuyChipsController : MonoBehaviour
{
    public GameObject packPrefab;
    public GameObject parentContent;

    private FacebookPayments payments;

    public Sprite chip_pack_1;
    public Sprite chip_pack_2;
    public Sprite chip_pack_3;
    public Sprite chip_pack_4;
    public Sprite chip_pack_5;

    public Text headerTitle;

    private List<GameObject> cells = new List<GameObject>();

    /// <summary>
    /// Shared by all instances and set only in Awake, so Open pushes whichever controller woke
    /// last, and it has nothing to push before any instance has woken.
    /// </summary>
    private static RuzzleViewController s_viewController;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    void Awake ()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    /// <summary>
    /// Cells are cleared before repopulating so that repeated shows never stack duplicate packs in
    /// the list.
    /// </summary>
    private void OnWillShow()
    {
        DestroyCells();
        PopulateChipPacks();
        headerTitle.text = LocalizationManager.Localize("CHIPS_POPUP_TITLE").ToUpper();
    }

    private void OnHide()
    {
        DestroyCells();
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }

    public void PopulateChipPacks()
    {
        IList<CommerceProduct> chipProducts = CommerceMethods.GetChipProducts;

        foreach (CommerceProduct chipPack in chipProducts)
        {
            if(ProductSupported (chipPack.name))
            {
                GameObject packAux = (GameObject)Instantiate(packPrefab, Vector3.zero, Quaternion.identity);

                packAux.transform.SetParent(parentContent.transform, false);

                // The purchase handler is subscribed before SetProductInfo, which forwards the
                // current handler list to the buy button, so this order must be kept.
                packAux.GetComponent<ChipPackController>().productPurchased += PurchaseDone;
                packAux.GetComponent<ChipPackController>().SetProductInfo(chipPack, chipPack.walletAmount.amount.ToString(), GetDescription(chipPack.name), GetIconSprite(chipPack.name));

                // Only a supported product that is last in the full product list gets the bottom
                // style. If the last product is filtered out, no cell receives it.
                if(chipProducts.IndexOf(chipPack) == (chipProducts.Count - 1))
                {
                    packAux.GetComponent<ChipPackController>().SetAsBottom();
                }

                cells.Add (packAux);
            }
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

    /// <summary>
    /// Any completed pack purchase closes the popup by popping the navigation stack.
    /// </summary>
    private void PurchaseDone(CommerceProduct product)
    {
        NavigationManager.Instance.Pop();
    }

    private string GetDescription(string name)
    {
        switch (name)
        {
            case "ChipsPack1":
                return LocalizationManager.Localize("FEATURE_CHIPSPACK1_NAME");

            case "ChipsPack2":
                return LocalizationManager.Localize("FEATURE_CHIPSPACK2_NAME");
            case "ChipsPack3":
                return LocalizationManager.Localize("FEATURE_CHIPSPACK3_NAME");
            case "ChipsPack4":
                return LocalizationManager.Localize("FEATURE_CHIPSPACK4_NAME");
            case "ChipsPack5":
                return LocalizationManager.Localize("FEATURE_CHIPSPACK5_NAME");
            default: return "";
        }
    }

    private Sprite GetIconSprite(string name)
    {
        switch (name)
        {
            case "ChipsPack1":
                return chip_pack_1;
            case "ChipsPack2":
                return chip_pack_2;
            case "ChipsPack3":
                return chip_pack_3;
            case "ChipsPack4":
                return chip_pack_4;
            case "ChipsPack5":
                return chip_pack_5;

            default:
                return null;
        }
    }

    /// <summary>
    /// Only the five named packs get a cell; every other product name is skipped.
    /// </summary>
    private bool ProductSupported(string name)
    {
        switch(name)
        {
            case "ChipsPack1":
                return true;
            case "ChipsPack2":
                return true;
            case "ChipsPack3":
                return true;
            case "ChipsPack4":
                return true;
            case "ChipsPack5":
                return true;

            default:
                return false;
        }
    }
}
