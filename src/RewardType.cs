/// <summary>
/// Content of a reward box item.
/// </summary>
public enum RewardType {
	None = 0,
	Poop,
	Syringe,
	Life,
	Stamina,
	SkinnerUnlock
}
