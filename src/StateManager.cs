/*
 * Runs the game's state machine: Set records the new state, logs the page change to analytics, and
 * runs the work tied to that state before raising the matching static event. Loading restores
 * saved data for the databases and managers, PreGame initialises the systems used during play, and
 * Dying, Revive and NewGame tear down or rebuild the pet and world. Other code reads the state
 * through currentState or Compare.
 */
using UnityEngine;

public class StateManager : MonoBehaviour {

	private const float REVIVE_DELAY_POPUP = 2.5f;

	public static event UnityEngine.Events.UnityAction OnLoadingState;
	public static event UnityEngine.Events.UnityAction OnPreGameState;
	public static event UnityEngine.Events.UnityAction OnGameState;
	public static event UnityEngine.Events.UnityAction OnDyingState;
	public static event UnityEngine.Events.UnityAction OnDeadState;
	public static event UnityEngine.Events.UnityAction OnGameEndState;
	public static event UnityEngine.Events.UnityAction OnReviveState;
	public static event UnityEngine.Events.UnityAction OnMenuState;

	private static State _currentState;

	public static State currentState 
	{
		get { return _currentState; }
	}

	public static bool Compare(State targetState)
	{
		return _currentState == targetState;
	}

	public static void Set(State newState, bool doUpdate = true)	
	{
		// State.Zero stands for no previous state, so the first Set opens an analytics page
		// without closing one.
		if( _currentState != State.Zero )
		{
			GameAnalytics.EndPage(_currentState);
		}

		_currentState = newState;

		GameAnalytics.BeginPage(_currentState);


		// Passing false changes the state and analytics page without running any of the work below
		// or raising events.
		if(doUpdate)
			switch(_currentState)
			{
				//playerprefs are loaded and we're setting up everythig
				case State.Loading:
					ClothingDatabase.Load();
					EnergyDatabase.Load();
					PurchaseDatabase.Load();
					AlbumManager.Load();
					MutationDatabase.Load();

					SyringeManager.LoadData();
					ScoreManager.Load();
					PetData.Load();
					AccessoriesHandler.Load();
					LevelManager.Load();
					ClutterManager.Load();
					MoneyManager.Load();
					BuyPetManager.Load();
					HandBookManager.Load();
					EnergyManager.Load();
					// Stamina is restored here, so StaminaManager.Init in PreGame hooks its tick
					// onto the loaded value.
					StaminaManager.Load();

					if(OnLoadingState != null)
						OnLoadingState();
					break;
				//between game and the menu, usually a good time to start a timer
				case State.PreGame:
					WorldManager.Init();
					ShopManager.Init();
					MechanicManager.Init();
					SkinnerManager.Init();
					StaminaManager.Init();
					HandBookManager.Init();
					MutationManager.Load();
					OptionsManager.Init();
					TutorialManager.Init();

					if(OnPreGameState != null)
						OnPreGameState();
					break;
				case State.Game:
					MyPet.ai.TogglePausePet(false);
					if(OnGameState != null)
						OnGameState();
					break;
				case State.GameEvent :
					// Time scale is stopped before the event window is toggled.
					TimeManager.StopTimeScale();
					UIEvent.instance.Toggle();
					break;
				//when the pet has died
				case State.Dying:
					MechanicManager.StopUnlockedSystemFromRunning();
					GameplayUIManager.HideBubble();
					MachineManager.Reset();
					if(OnDyingState != null)
						OnDyingState();
					break;
				case State.Dead:	
					if(OnDeadState != null)
						OnDeadState();	
					break;
				case State.GameEnd:
					if(OnGameEndState != null)
						OnGameEndState();
					break;
				case State.Revive:
					AlbumManager.DeleteDeathAlbumItems();
					MyPet.ai.ClearPrefData();
					// Foods, poop and nightmares are cleared before DoRevive, and DoRevivePoop
					// runs only afterwards, so the revive poop is not wiped by the cleanup.
					Food.DestroyAllFoods();

					ClutterManager.DestroyAllPoopies();
					Nightmare.DestroyAllNightmares();
					GameEventManager.Reset();

					MyPet.ai.DoRevive();

					ClutterManager.DoRevivePoop();
					
					GameplayUIManager.UpdateStatus("I'M ALIVE!");

					if(OnReviveState != null)
						OnReviveState();
					break;
				//new game yeah
				case State.NewGame:
					ScoreManager.UpdateLifeTimeDistance();

					WorldManager.ResetWorld();
					PetData.UpdatePetNumber();

					MyPet.ai.ClearPrefData();
					TimeManager.NormalTimeScale();

					LevelManager.Reset();
					ScoreManager.ResetScore();
					MutationManager.ClearData();
					PetData.ResetReviveFromVideoReward();

					MechanicManager.ResetCycleCounter();

					// Reloads the first scene after saved world, level, score and mutation data
					// have been reset, so it starts from those cleared values; no event is raised
					// for this state.
					Application.LoadLevel(0);
					break;
				case State.MainMenu:
					MyPet.ai.TogglePausePet(true);
					MyPet.petMovement.ToggleMove(false);
					if(OnMenuState != null)
						OnMenuState();
					break;
				// States without a case only change the stored state and the analytics page.
				default :
					break;
			}
	}
}
