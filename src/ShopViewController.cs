/*
 * Lists the shop's purchasable features in a table view, grouped under localized section headers.
 * The row list is built once in Start in a fixed order, leaving out the ads section for premium
 * users. The table reads that list for its row count, row heights and cell content. Awake stores
 * the view controller in a static field that Open pushes, so Open needs an instance that has
 * already awoken. A purchase reloads the table and, for widget products, fills the first free
 * widget slot; the wallpapers buy button opens the wallpaper screen.
 */
using Fenlera;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DavinciConnector;

[RequireComponent(typeof(ViewController))]
public class ShopViewController : MonoBehaviour, Tacticsoft.ITableViewDataSource
{
    public ShopHeaderCell headerPrefab;
    public ShopCellController cellPrefab;
    public Transform cellsContainer;

    public Text title;

    public Tacticsoft.TableView m_tableView;
    /// <summary>
    /// Counts cells that are instantiated rather than reused, so each new cell gets a unique name
    /// such as ShopTableViewCell_1.
    /// </summary>
    int m_numInstancesCreated = 0;

    /// <summary>
    /// One table row: a header row carries a localization key in name and Unknown as its feature,
    /// while a product row carries its feature and an empty name.
    /// </summary>
    private struct ShopCellDescription
    {
        public bool isHeader;
        public string name;
        public Spitfire.GameFeature feature;

        public ShopCellDescription(string name)
        {
            isHeader = true;
            this.name = name;
            this.feature = Spitfire.GameFeature.Unknown;
        }

        public ShopCellDescription(Spitfire.GameFeature feature)
        {
            this.isHeader = false;
            this.name = string.Empty;
            this.feature = feature;
        }
    }

    /// <summary>
    /// Row order for the table, with each header followed by the product rows of its section. A
    /// non-premium user gets 17 entries and a premium user gets 15.
    /// </summary>
    private List<ShopCellDescription> cellsList = new List<ShopCellDescription>();

    /// <summary>
    /// Set in Awake; Open pushes whatever is stored here, so it stays null until an instance has
    /// awoken.
    /// </summary>
    static private RuzzleViewController s_viewController = null;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

	void Awake()
	{
	    s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnWillHide += OnWillHide;
		Spitfire.CommerceMethods.RegisterCommerceDetailsReadListener(ReloadTableData);

		m_tableView.dataSource = this;
	}

	private void Start()
    {
        AddProducts();
    }

    private void OnWillShow()
    {
        // The commerce listener is registered once in Awake, while the ink wallet handler is
        // added here and removed in OnWillHide.
        Spitfire.CommerceMethods.InkWalletRefreshedEvent += InkWalletUpdated;

        ReloadTableData();

        m_tableView.ReloadData();
        // Each show starts scrolled to the top.
        m_tableView.scrollY = 0f;
    }

    private void OnShow()
    {
    }

    void OnWillHide()
    {
        // Removing the handler here balances the add in OnWillShow, so repeated shows don't stack
        // handlers.
        Spitfire.CommerceMethods.InkWalletRefreshedEvent -= InkWalletUpdated;
    }

    /// <summary>
    /// Also serves as the commerce details listener; it returns early while the table reference is
    /// unset.
    /// </summary>
    public void ReloadTableData()
    {
        if (m_tableView == null)
            return;
        m_tableView.ReloadData();
    }

    private void AddProducts()
    {
        // This is checked only once, when the list is built: premium users get no ads header and
        // no remove-ads row.
        if (!Ruzzle.Environment.Instance.isPremium)
        {
            cellsList.Add(new ShopCellDescription("STORE_SECTION_ADS_HEADER"));
            cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.RuzzleRemoveAds));
        }

        cellsList.Add(new ShopCellDescription("STORE_SECTION_STATS_HEADER"));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.StatsPack1));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.AllWords));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.Replay));

        cellsList.Add(new ShopCellDescription("STORE_SECTION_WIDGETS_HEADER"));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.WidgetWordCount));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.WidgetSpeedometer1));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.WidgetGhostScore));
        
        cellsList.Add(new ShopCellDescription("STORE_SECTION_AVATARS_HEADER"));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.AvatarPack1));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.Wallpapers));

        cellsList.Add(new ShopCellDescription("STORE_SECTION_INK_HEADER"));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.RefillInk));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.InkBottleUpgrade));
        cellsList.Add(new ShopCellDescription(Spitfire.GameFeature.TileUpgrade));
    }

    private void FilterOutEmptySections()
    {
        for (int i = 0; i < cellsList.Count; ++i)
        {
            if ((i + 1) < cellsList.Count && cellsList[i + 1].isHeader == false) // next index is not a header
                continue;
            if (cellsList[i].isHeader)
            {
                cellsList.RemoveAt(i);
                --i;
            }
        }
    }

    private void InkWalletUpdated(CommerceWallet wallet)
    {
        m_tableView.ReloadData();
    }

    /// <summary>
    /// Appends a product row only when the configuration reports the feature as available, and the
    /// row goes at the end, after the last section.
    /// </summary>
    public void TryAddFeature(Spitfire.GameFeature feature)
    {
        if (Spitfire.GameConfigurationMethods.IsFeatureAvailable(feature))
            cellsList.Add(new ShopCellDescription(feature));
    }

    #region TableView delegate methods
    public int GetNumberOfRowsForTableView(Tacticsoft.TableView tableView)
    {
        return cellsList.Count;
    }

    /// <summary>
    /// Heights come from the prefab RectTransforms: a row whose identifier equals
    /// "ShopCellController" gets the product cell height, and any other row gets the header height.
    /// </summary>
    public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row)
    {
        string reuseId = GetReusableCellIdentifier(row);
        if (reuseId == "ShopCellController")
            return (cellPrefab.transform as RectTransform).rect.height;
        return (headerPrefab.transform as RectTransform).rect.height;
    }

    public Tacticsoft.TableViewCell GetCellForRowInTableView(Tacticsoft.TableView tableView, int row)
    {
        string reuseId = GetReusableCellIdentifier(row);
        Tacticsoft.TableViewCell cell = tableView.GetReusableCell(reuseId);
        // Only newly instantiated product cells get the buy and purchase handlers, so a reused
        // cell keeps a single subscription to each.
        if (cell == null)
        {
            if (reuseId == "ShopCellController")
            {
                cell = Instantiate(cellPrefab) as Tacticsoft.TableViewCell;
                (cell as ShopCellController).buyButtonEvent += BuyButtonPressed;
                (cell as ShopCellController).buyButton.productPurchased += ProductPurchased;
            }
            else
                cell = Instantiate(headerPrefab) as Tacticsoft.TableViewCell;

            cell.name = "ShopTableViewCell_" + (++m_numInstancesCreated);
        }

        // Header rows show the localized section name in upper case; product rows get bottom
        // styling when they end a section, then load their feature.
        if (IsHeaderCell(row))
        {
            (cell as ShopHeaderCell).title.text = LocalizationManager.Localize(cellsList[row].name).ToUpper();
        }
        else
        {
            var shopCell = cell as ShopCellController;
            if (IsBottomCell(row))
                shopCell.SetAsBottom();
            else
                shopCell.SetAsNormal();

            shopCell.SetCell(cellsList[row].feature);
        }
        return cell;
    }

    /// <summary>
    /// Reloads first so cells reflect the purchase, then maps the product name to one of four
    /// widget features by comparing it with the enum names. A matched widget goes into slot 1 if
    /// that is empty, otherwise into slot 2 if that is empty; with both slots filled it is stored
    /// nowhere. Any other product leaves the feature Unknown and nothing follows the reload.
    /// </summary>
    private void ProductPurchased(CommerceProduct product)
    {
        m_tableView.ReloadData();

        Spitfire.GameFeature feature = Spitfire.GameFeature.Unknown;
        if (product.name.Equals(Spitfire.GameFeature.WidgetSpeedometer1.ToString()))
            feature = Spitfire.GameFeature.WidgetSpeedometer1;

        if (product.name.Equals(Spitfire.GameFeature.WidgetWordCount.ToString()))
            feature = Spitfire.GameFeature.WidgetWordCount;
            
        if (product.name.Equals(Spitfire.GameFeature.WidgetGhostScore.ToString()))
            feature = Spitfire.GameFeature.WidgetGhostScore;

        if (product.name.Equals(Spitfire.GameFeature.WidgetEqualizerSpeedometer.ToString()))
            feature = Spitfire.GameFeature.WidgetEqualizerSpeedometer;

        if (feature != Spitfire.GameFeature.Unknown)
        {
            if (string.IsNullOrEmpty(FilePersistantManager.GetWidgetSlot1()))
            {
                FilePersistantManager.SetWidgetSlot1(feature.ToString());
            }
            else if (string.IsNullOrEmpty(FilePersistantManager.GetWidgetSlot2()))
            {
                FilePersistantManager.SetWidgetSlot2(feature.ToString());
            }
        }
    }

    private void BuyButtonPressed(Spitfire.GameFeature feature)
    {
        // Only the wallpapers row reacts here, opening the wallpaper screen; other features get no
        // extra action.
        if(feature == Spitfire.GameFeature.Wallpapers)
        {
            WallpaperViewController.Open();   
        }
    }

    private string GetReusableCellIdentifier(int row)
    {
        // Header rows use the header prefab's identifier and all other rows use the product cell
        // prefab's identifier.
        if (IsHeaderCell(row))
            return headerPrefab.reuseIdentifier;
        return cellPrefab.reuseIdentifier;
    }

    private bool IsHeaderCell(int row)
    {
        return cellsList[row].isHeader;
    }

    /// <summary>
    /// A product row ends its section when it is the last row or the next row is a header. For a
    /// premium user, Replay at row 3 is followed by the widgets header at row 4, so it is a bottom
    /// cell; TileUpgrade at row 14 is the last row, so it is one too.
    /// </summary>
    private bool IsBottomCell(int row)
    {
        // row is last cell
        if (row == (cellsList.Count - 1) && IsHeaderCell(row) == false)
            return true;
        else if (row < (cellsList.Count - 1) && IsHeaderCell(row + 1))
            return true;

        return false;
    }
    #endregion
}
