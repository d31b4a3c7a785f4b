/*
 * Coin shop slot with no members of its own. All of its behaviour comes from UISlot.
 */
using UnityEngine;

public class UICoinShopSlot : UISlot {
}
