/// <summary>
/// Game-flow state kept by StateManager; its name is the analytics page name. Zero must stay 0:
/// StateManager starts there and skips closing a page while in it.
/// </summary>
public enum State {
	Zero = 0,
	Loading,
	MainMenu,
	NewGame,
	PreGame,
	Game,
	GameEvent,
	VideoAd,
	Dying,
	Dead,
	Revive,
	GameEnd,
	Score
}
