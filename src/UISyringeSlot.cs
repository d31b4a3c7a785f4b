/*
 * A shop slot that carries a rarity value; its OnEnable does nothing.
 */
using UnityEngine;

public class UISyringeSlot : UIShopSlot
{
	public Rarity rarity;

	private void OnEnable()
	{
	}
}
