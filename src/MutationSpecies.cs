/// <summary>
/// Species theme of a mutation or syringe, parsed by name from the mutation data; Any is a query
/// wildcard.
/// </summary>
public enum MutationSpecies {
	Any = 0,
	Human,
	Animal,
	Chicken,
	Insect,
	Mech,
	Mythical,
	Devil
}
