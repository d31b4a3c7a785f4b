/*
 * Shop slot for one clothing item: UpdateSlot stores the item, shows its name and loads its PNG
 * into the texture widget, and pressing an unlocked slot makes the pet wear it.
 */
using UnityEngine;

public class UIClothingShopSlot : UIShopSlot
{
	[SerializeField]
	protected UITexture _itemSprite;

	public ClothingItemData clothing { get; private set; }

	public override void Pressed ()
	{
		// An active lock object marks the item as locked, so the press is ignored.
		if (_lockGO.activeSelf) {
			return;
		}

		MyPet.clothing.Wear (clothing);
	}

	public void UpdateSlot (ClothingShopItem clothingShopItem)
	{ 
		base.UpdateSlot (clothingShopItem);

		clothing = clothingShopItem.clothing;

		if (_productNameLabel != null) {
			_productNameLabel.text = clothing.name;	
		}

		// MakePixelPerfect sizes the widget to the loaded texture, and MarkAsChanged flags it to
		// be redrawn.
		_itemSprite.mainTexture = FileHelper.LoadPNG (clothing.filePath);
		_itemSprite.MakePixelPerfect ();
		_itemSprite.MarkAsChanged ();
	}
}
