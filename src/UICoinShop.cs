/*
 * Coin shop with no members of its own. All of its behaviour comes from UIShop.
 */
using UnityEngine;

public class UICoinShop : UIShop {
}
