/*
 * Holds a rarity and a mutation item; SetFlyerItem stores the item and ignores its index.
 */
using UnityEngine;

public class ClawRewardItemContainer : MonoBehaviour
{

    public Rarity rarity;
    public MutationItem mutationItem;

    public void SetFlyerItem(MutationItem item, int index)
    {
        mutationItem = item;
    }
}
