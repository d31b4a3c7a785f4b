/// <summary>
/// Rarity of syringes, mutations and clothing, parsed by name from the data files.
/// </summary>
public enum Rarity {
	Common = 0,
	Uncommon,
	Rare
}
