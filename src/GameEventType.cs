/// <summary>
/// Random event card, parsed by name from the event data.
/// </summary>
public enum GameEventType {
	Obesity = 0,
	ExtraMoney,
	LostMoney,
	Confusion,
	Epiphany,
	Zen,
	Mutation,
	Infection,
	Jackpot
}
