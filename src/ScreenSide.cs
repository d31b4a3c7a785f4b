/// <summary>
/// Screen edge an object snaps to.
/// </summary>
public enum ScreenSide {
	Left = 0,
	Right,
	Top,
	Bot
}
