/// <summary>
/// Id of a shop purchase; the purchase data holds it as a number (column 9).
/// </summary>
public enum PurchaseType {
	None = 0,
	Poop1 = 1,
	Poop2 = 2,
	Poop3 = 3,
	Unlimited = 4,
	Special = 5,
	BoostedSkinner = 6
}
