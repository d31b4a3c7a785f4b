/// <summary>
/// Kind of poop; a golden one pays a coin when collected.
/// </summary>
public enum PoopType {
	Normal = 0,
	GoldenPoop = 1
}
