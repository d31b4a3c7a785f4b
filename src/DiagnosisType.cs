/// <summary>
/// Cause of death. Saved by name (PetAI keeps it in PlayerPrefs and parses it back on load).
/// </summary>
public enum DiagnosisType {
	None = 0,
	Starvation,
	Bloated,
	ImbalanceDiet,
	ExperimentalDrug,
	Concussion,
	SleepDeprivation,
	SoakedToDeath,
	VitaminDeficiency,
	Insomnia,
	Hypersomnia,
	Overpoke,
	Boredom,
	Filthy,
	Nyctophobia,
	NoEnergy,
	WallCollision
}
