/// <summary>
/// Body-part slot of a mutation, parsed by name from the mutation data; Any is a query wildcard.
/// </summary>
public enum MutationType {
	Any = 0,
	Head,
	Limb,
	Leg,
	Wing
}
