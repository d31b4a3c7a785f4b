/// <summary>
/// Mood or condition of the pet (PetAI.currentState); Normal is the default of a need system.
/// </summary>
public enum CurrentState {
	Normal = 0,
	Hungry,
	Full,
	Tired,
	Asleep,
	Awakening,
	Afraid,
	Bored,
	Estatic,
	Dirty,
	Clean,
	Sick,
	Growing,
	Dead
}
