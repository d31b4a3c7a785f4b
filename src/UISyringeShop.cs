/*
 * Fills and refreshes the syringe shop slots from item data, matching slots by position in the
 * list or by item reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UISyringeShop : UIShop
{
	public void UpdateShopItem(ShopItem shopItem)
	{
		foreach (UIShopSlot shopSlot in _shopSlots)
		{
			if (shopSlot.shopItem == shopItem)
			{
				shopSlot.UpdateSlot(shopItem);
			}
		}
	}

	public void SetShopItems(List<SyringeShopItem> syringeDatas)
	{
		for (int i = 0; i < _shopSlots.Count; i++)
		{
			// Slots beyond the end of the data are left unchanged.
			if (i >= syringeDatas.Count)
			{
				Debug.Log("UISyringeShop.SetShopItems purchaseDatas length is less than _shopSlots length!");
				break;
			}

			UISyringeShopSlot itemSlot = (UISyringeShopSlot)_shopSlots[i];
			itemSlot.UpdateSlot(syringeDatas[i]);
		}
	}
}
