/// <summary>
/// Where a flying pop-up goes: Coin to the coin counter, Point to the score.
/// </summary>
public enum PopUpType {
	Coin = 0,
	Point
}
