/*
 * Shows one shop item's title, price and lock state, and starts a billing purchase when pressed.
 * ApplyPurchase runs only when BillingManager invokes the confirm callback.
 */
using UnityEngine;

public class UIShopSlot : MonoBehaviour {
    [SerializeField] protected UILabel _productTitleLabel;
    [SerializeField] protected UILabel _productNameLabel;
    [SerializeField] protected UILabel _costValue;
    [SerializeField] protected UISprite _currencySprite;
    [SerializeField] protected GameObject _lockGO;

    public ShopItem shopItem { get; private set; }

    /// <summary>
    /// Each time the slot becomes active, the cost label is rewritten with the store's price
    /// string, replacing what UpdateSlot wrote.
    /// </summary>
    private void OnEnable() {
        UpdateIAPCost();
    }

    public void ToggleLock(bool isShown = true) {
        if(_lockGO == null) {
            return;
        }

        _lockGO.SetActive(isShown);
    }

    /// <summary>
    /// A visible lock blocks the purchase, and with no lock object the purchase always proceeds.
    /// </summary>
    public virtual void Pressed() {
        if(_lockGO != null && _lockGO.activeSelf) {
            return;
        }

        BillingManager.Purchase(shopItem.purchaseData.iapProductId, ConfirmPressed);
    }

    protected virtual void ConfirmPressed() {
        ShopManager.ApplyPurchase(shopItem.purchaseData.purchaseId, true);
    }

    public virtual void UpdateSlot(ShopItem sItem) {
        shopItem = sItem;

        if (_productTitleLabel != null) {
            _productTitleLabel.text = shopItem.purchaseData.name;
        }

        _costValue.text = string.Empty;
        // Money prices hide the currency icon and leave the label empty. Coin shows the icon, and
        // Gem leaves the icon as it was.
        if(shopItem.purchaseData.cost.currencyType == CurrencyType.Money) {
            if(_currencySprite != null) {
                _currencySprite.gameObject.SetActive(false);
            }
        } else {
            if (shopItem.purchaseData.cost.currencyType == CurrencyType.Coin) {
                if(_currencySprite != null) {
                    _currencySprite.gameObject.SetActive(true);
                }
            }

            _costValue.text = shopItem.cost.value.ToString();
        }

        // Uses the new item's own lock flag, so reusing a slot also resets its lock.
        ToggleLock(sItem.isLocked);
    }

    private void UpdateIAPCost() {
        if(shopItem == null) {
            return;
        }

        if(shopItem.purchaseData == null) {
            Debug.Log("UIShopSlot.UpdateIAPCost shopItem is null shopItem.purchaseData is null");
        }

        // Falls back to "US$" plus the item's cost value when the store returns no price, so 1.99
        // shows "US$1.99".
        string IAPCost = BillingManager.GetProductPriceString(shopItem.purchaseData.iapProductId);
        if (!string.IsNullOrEmpty(IAPCost)) {
            _costValue.text = IAPCost;
        } else {
            _costValue.text = "US$" + shopItem.cost.value;
        }
    }
}
