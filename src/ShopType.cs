/// <summary>
/// Shop tab, parsed by name from the purchase data.
/// </summary>
public enum ShopType {
	Coin = 0,
	Syringe,
	Combo
}
