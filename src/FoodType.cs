/// <summary>
/// Kind of food; the value is its diet weight, which HungerSystem adds to the balance index.
/// Two healthy or two junk foods in a row leave the ±1 range (±2 from stomach level 2), so only
/// alternating keeps the diet balanced.
/// </summary>
public enum FoodType {
	Junk = -1,
	Healty = 1
}
