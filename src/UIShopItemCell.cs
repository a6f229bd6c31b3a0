/*
 * Shop cell that keeps its ShopItem, shows the item's price and money icon on the purchase button,
 * and passes clicks to subscribers with itself as the sender.
 */
using UnityEngine;
using Extensions;

public class UIShopItemCell : MonoBehaviour
{
    public delegate void OnShopItemUICellClickDelegate(UIShopItemCell sender);
    /// <summary>
    /// Null when nobody subscribes, which is why OnCellClick checks it before invoking.
    /// </summary>
    public OnShopItemUICellClickDelegate                onCellClickDelegates;

    [SerializeField]
    protected Transform                     boostAnchor;
    public  Transform                       BoostAnchor       { get { return boostAnchor; } }

    [SerializeField]
    protected UIButtonExt                   purchaseButton;

    [HideInInspector]
    public ShopItem                         shopItem;

    public void Setup(ShopItem shopItem)
    {
        this.shopItem = shopItem;

        purchaseButton.InitializeWidgetWithIngameCurrencyPriceSafely((int) shopItem.price, ResourcesStrings.GetMoneyIconPrefabPath(shopItem.moneyType));
    }

    public void OnCellClick()
    {
        if (onCellClickDelegates != null)
        {
            onCellClickDelegates(this);
        }
    }
}
