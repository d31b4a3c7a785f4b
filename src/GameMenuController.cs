/*
 * Routes game-menu buttons: switching between the main menu and game states through StateManager,
 * and taking a screenshot through ShareManager.
 */
using UnityEngine;

public class GameMenuController : MonoBehaviour
{
	public void GameMenuButtonPressed ()
	{
		// The press is refused only when there is no energy while outside the Game state or during
		// offline poop; otherwise the main menu always opens.
		if (!StateManager.Compare(State.Game) || ClutterManager.generatingOfflinePoop) {
			if (EnergyManager.noEnergy) {
				return;
			}
		}
		
		StateManager.Set(State.MainMenu, true);	}

	public void BackToGameButtonPressed ()
	{
		StateManager.Set(State.Game, true);
	}

	public void TakeScreenShot ()
	{
		ShareManager.TakeScreenshot (false, true, false, DiagnosisType.None);
	}
}
