/// <summary>
/// Prize of the skinner box; Empty is the starting value.
/// </summary>
public enum SkinnerPrize {
	Empty = 0,
	Coin1,
	Coin2,
	SyringeCommon,
	SyringeUncommon,
	SyringeRare,
	Limb,
	Life
}
