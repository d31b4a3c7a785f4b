/*
 * Timed item slot whose press asks ShopManager to centre on the skinner shop.
 */
using UnityEngine;

public class UISkinnerTimedSlot : UITimedItemSlot
{
    public override void OnPressed()
    {
        ShopManager.CenterSkinnerShop();
    }
}
