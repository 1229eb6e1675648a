/*
 * Shows one chip pack in the store list with its amount, description and icon, and sets up the buy
 * button for that product. It can also switch its own background and preferred height between the
 * normal and the bottom cell style. It needs an Image and a LayoutElement on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using DavinciConnector;

public class ChipPackController : MonoBehaviour 
{
    private const float heightNormalCell = 120.0f;
    private const float heightBottomCell = 140.0f;

    [SerializeField]
    private Sprite normalCellBackground;
    [SerializeField]
    private Sprite bottomCellBackground;

    [SerializeField]
    private Text amountText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private BuyButtonController buyButton;

    private CommerceProduct product;

    public event BuyButtonController.ProductPurchasedEvent productPurchased;
    
    public void SetProductInfo(CommerceProduct product, string amount, string description, Sprite icon)
    {
        this.product = product;

        amountText.text = amount;
        descriptionText.text = description;
        iconImage.sprite = icon;

        buyButton.SetToProduct(product, true, false, true);

        // Delegates are immutable, so this adds the handlers subscribed to productPurchased at
        // this moment. Handlers added later are not forwarded, and calling this twice forwards
        // them twice.
        buyButton.productPurchased += productPurchased;
    }

    public void SetAsNormal()
    {
        GetComponent<Image>().sprite = normalCellBackground;
        GetComponent<LayoutElement>().preferredHeight = heightNormalCell;
    }

    public void SetAsBottom()
    {
        GetComponent<Image>().sprite = bottomCellBackground;
        GetComponent<LayoutElement>().preferredHeight = heightBottomCell;
    }

}
