/*
 * Fills the shop's slots in order from a list of clothing items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIClothingShop : UIShop {

    public void SetShopItems(List<ClothingShopItem> clothingDatas) {
        for (int i = 0; i < _shopSlots.Count; i++) {
            // If there is less data than slots, it logs and stops, leaving the remaining slots as
            // they were. Extra data beyond the slot count is ignored.
            if (i >= clothingDatas.Count) {
                Debug.Log("UIClothingShop.SetShopItems purchaseDatas length is less than _shopSlots length!");
                break;
            }

            // Every slot must be a UIClothingShopSlot, or this cast throws.
            var clothingSlot = (UIClothingShopSlot)_shopSlots[i];

            clothingSlot.UpdateSlot(clothingDatas[i]);
        }
    }
}
