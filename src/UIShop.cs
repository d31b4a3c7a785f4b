/*
 * Holds a shop's type and its slot list, and fills the slots in order from a list of shop items.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShop : MonoBehaviour {
    [SerializeField] protected ShopType _shopType;
    [SerializeField] protected List<UIShopSlot> _shopSlots = new List<UIShopSlot>();

    private static string loggerTag = "UIShop";
    public ShopType shopType { get { return _shopType; } }

    public void SetShopItems(List<ShopItem> shopItems = null) {
		for (int i = 0; i < _shopSlots.Count; i++) {
			// Slots beyond the item count keep their previous contents, and items beyond the slot
			// count are ignored.
			if (i >= shopItems.Count) {
				Debug.Log("UICoinShop.SetShopItems purchaseDatas length is less than _shopSlots length!");
				break;
			}

			_shopSlots[i].UpdateSlot(shopItems[i]);
		}
    }
}
