/*
 * Handles the permanent bottom-bar buttons by calling static managers: the syringe menu, the
 * handbook and the main menu.
 */
using UnityEngine;

public class BottomController : MonoBehaviour
{
	/// <summary>
	/// Permanent Button. Visible in all Scenes
	/// </summary>
	public void OnSyringeButtonClick ()
	{
		UISyringe.Toggle (SyringeMode.Menu);
	}

	/// <summary>
	/// Permanent Button. Visible in all Scenes
	/// </summary>
	public void OnHandbookButtonClick ()
	{
		// The handbook button is hidden while the handbook itself is opened.
		HandBookManager.ToggleHandBookbutton (false);
		HandBookManager.ToggleHandbook (true);
	}

	/// <summary>
	/// Permanent Button. Visible in all Scenes
	/// </summary>
	public void OnGameMenuButtonClick ()
	{
		// The main menu click is ignored while GameManager.isCriticalProcess is set.
		if (GameManager.isCriticalProcess) {
			return;
		}
		
		StateManager.Set (State.MainMenu, true);
	}
}
