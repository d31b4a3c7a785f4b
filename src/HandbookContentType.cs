/// <summary>
/// Handbook entry; saved by name in PlayerPrefs and parsed back.
/// </summary>
public enum HandbookContentType {
	Bored = 0,
	Evolution,
	Starvation,
	HitTop,
	Limb,
	Leg,
	Head,
	Wing,
	Overpoke,
	Shower,
	Sick,
	Insomnia
}
