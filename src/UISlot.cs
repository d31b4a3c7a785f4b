/*
 * Shows a product's price and coin icon, and applies the purchase directly when pressed, with no
 * billing step.
 */
using UnityEngine;

public class UISlot : MonoBehaviour {
    [SerializeField] protected UILabel _productNameLabel;
    [SerializeField] protected UILabel _productDescriptionLabel;
    [SerializeField] protected UILabel _productPriceLabel;
    [SerializeField] protected UISprite _poopIconSprite;

    public PurchaseData productData { get; protected set; }

    public virtual void Pressed() {
        ShopManager.ApplyPurchase(productData.purchaseId, true);
    }

    public void UpdateSlot(PurchaseData data) {
        productData = data;

        if (_productPriceLabel != null) {
            Cost showCost = productData.cost;
            string moneyPrefix = string.Empty;

            // The icon is only ever switched on here, never off, so a reused slot keeps it
            // visible.
            if (showCost.currencyType == CurrencyType.Coin && _poopIconSprite != null) {
                _poopIconSprite.gameObject.SetActive(true);
            }
            if (showCost.currencyType == CurrencyType.Money) {
                moneyPrefix = "$";
            }

            // Money gets a "$" prefix, so 4.99 shows "$4.99", while other currencies show the bare
            // number.
            _productPriceLabel.text = moneyPrefix + showCost.value;
        }
    }
}
