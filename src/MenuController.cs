/*
 * Main-menu button handlers that open the album, shop, syringe menu, handbook and options through
 * their managers, return to play, or start the rewarded poop video.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	
	public void OnBackToGameButtonClick ()
	{
		// A dead pet goes to GameEnd and the menu is hidden instead of resuming play.
		if (MyPet.ai.CheckState (CurrentState.Dead)) {
			StateManager.Set (State.GameEnd, false);
			UIMenu.DoHide ();
		} else {
			StateManager.Set (State.Game, true);
		}
	}

	public void OnAlbumButtonClick ()
	{
		AlbumManager.ToggleAlbum (true);
	}

	public void OnShopButtonClick ()
	{
		ShopManager.ToggleShop (true);
	}

	public void OnSyringesButtonClick ()
	{
		UISyringe.Toggle (SyringeMode.Menu);
	}

	public void OnHandbookButtonClick ()
	{
		HandBookManager.ToggleHandbook (true);
	}

	public void OnOptionsButtonClick ()
	{
		OptionsManager.ToggleOptions (true);
	}

	public void OnPoopButtonClick ()
	{
		// No video is offered for a dead pet; ClutterManager applies its own further checks.
		if (MyPet.ai.CheckState (CurrentState.Dead)) {
			return;
		}
		ClutterManager.InitDiarrheaVideoReward ();
	}
}
