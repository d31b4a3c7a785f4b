/// <summary>
/// Currency of a cost, parsed by name from the purchase data: Coin is the in-game Poop currency,
/// Gem is shown with a "G", Money is a real-money purchase.
/// </summary>
public enum CurrencyType {
	Coin = 0,
	Gem,
	Money
}
