/*
 * Keeps the fixed, ordered list of tutorials and picks which one is current. Completion is stored
 * as a saved list of tutorial ids through GameSaveManager. CheckTutorialTriggers makes the first
 * uncompleted, validated tutorial current, and a TutorialInstance then attaches itself to it.
 * Completing a tutorial needs the singleton instance; it saves the id, raises
 * onTutorialCompleteEvent, resets the tutorial and picks the next one. Once Sickness is done and
 * Reward is not, a coroutine plays the reward sequence and completes Reward and End itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tutorial manager.
/// 
/// EXTREMELY IMPORTANT:
/// 
/// In this class - a static array of all tutorials to play needs to be made with the proper tutorial types and in the proper order!!
/// </summary>
public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Save key for the list of completed ids. IsTutorialIDComplete reads it and
	/// SetTutorialIDToCompleted adds to it.
	/// </summary>
	public const string GAMESAVE_UNLOCKED_TUTORIALS = "finishedTutorials";

	public static TutorialManager instance;

	private const string TUTORIAL_KEY_PREFIX = "Tutorial_";
		
	/// <summary>
	/// Order matters because the first match wins. With nothing completed, none of these entries
	/// has a validator, so Boredom becomes current.
	/// </summary>
	static Tutorial[] _tutorials = new Tutorial[] {
		
		new Tutorial( TutorialType.Boredom, string.Empty ),		
		new Tutorial( TutorialType.Hygene, string.Empty ),
		new Tutorial( TutorialType.Sleep, string.Empty ),
		new Tutorial( TutorialType.Hunger, string.Empty ),		
		new Tutorial( TutorialType.Sickness, string.Empty ),		
		new Tutorial( TutorialType.Reward, string.Empty ),		
		new Tutorial( TutorialType.End, string.Empty ),		
		
	};

	
	/// <summary>
	/// Null means no tutorial is current, and GetCurrentTutorialType then returns None.
	/// </summary>
	static Tutorial _currentTutorial;

    public static event UnityEngine.Events.UnityAction<TutorialType> onTutorialCompleteEvent;

	/// <summary>
	/// A second manager destroys its own GameObject, and the first stays as instance.
	/// </summary>
	void Awake() {
		
        if ( instance == null ) {
			
			instance = this;
			
		}else {
			
			Destroy ( gameObject ); return;
			
		}
		
	}
	
	void CheckOnlineSavedTutorial() {
		
		Debug.Log("CallBack from GameSaveManager.onDownloadedServerGameSaveEvent");				
		CheckTutorialTriggers();
		
	}
	
	public static void Init() {

		CheckTutorialTriggers();

	}
	
	public static void CheckTutorialTriggers() {

		// Once every tutorial is done, the manager object is destroyed instead of picking
		// anything.
		if ( areAllTutorialsCompleted ) {

			if ( instance != null ) {

				Destroy ( instance.gameObject );

			}

			return;
		}

		// If nothing qualifies, _currentTutorial keeps its old value; CompletedATutorial clears it
		// before calling this.
		foreach ( Tutorial tutorial in _tutorials ) {

			if (tutorial.isCompleted)
				continue;
			if ( tutorial.isValidated ) {

				_currentTutorial = tutorial;
				break;
				
			}
			
		}
		
	}
	
	public static void RegisterCurrentTutorialInstance(TutorialInstance current) {

		if ( _currentTutorial == null ) {

			Debug.LogError( "TutorialManager:RegisterCurrentTutorialInstance - currentTutorial is null." );
			return;
		}

		_currentTutorial.RegisterCurrentInstance( current );

	}


	
    public static TutorialType GetCurrentTutorialType() {

		if ( _currentTutorial == null ) {
			return TutorialType.None;
		}

        return _currentTutorial.tutorialType;

	}
	
    /// <summary>
    /// A type that is not in the list returns false, the same as an uncompleted one.
    /// </summary>
    public static bool IsTutorialComplete( TutorialType tutorialType ) {

		foreach ( Tutorial tutorial in _tutorials ) {

			if ( tutorial.tutorialType == tutorialType ) { 
                
                return tutorial.isCompleted;
            
            }

		}

        return false;
		
	}
	
	public static bool IsTutorialIDComplete( int id ) {

        // Reads saved data on each call, so areAllTutorialsCompleted does one read per tutorial.
        return GameSaveManager.GetIntList( GAMESAVE_UNLOCKED_TUTORIALS, 0, 0, true ).Contains( id );

	}
	
    public static bool IsTutorialIDRunning( int id ) {

        return ( _currentTutorial != null && _currentTutorial.id == id && _currentTutorial.isRunning );
	
    }
	
    /// <summary>
    /// Completes only the first entry of that type; a type that is not listed does nothing.
    /// </summary>
    public static void EndTutorialByType(TutorialType tType) {
		
		foreach ( Tutorial tutorial in _tutorials ) {

			if ( tutorial.tutorialType != tType) {continue;}

            CompletedATutorial( tutorial );

			break;

		}
		
	}
	
	public static void EndCurrentTutorial() {

		if ( instance == null ) {return;}
		
		if (_currentTutorial == null)
        {
			Debug.LogError ("TutorialManager:EndCurrentTutorial() - Current tutorial is null.");
            
        }   
        
        CompletedATutorial( _currentTutorial );
        
	}
	
	private static void CompletedATutorial( Tutorial tutorial ) {
		
		if ( tutorial == null ) { return; }

		if ( instance == null ) { return; }
		
		// Saving first makes this id count as completed in the checks further down.
		SetTutorialIDToCompleted( tutorial.id );

        if ( onTutorialCompleteEvent != null ) {

            onTutorialCompleteEvent( tutorial.tutorialType );

        }
                       
		tutorial.Reset();
        tutorial = null;
		_currentTutorial = null;
		
        if ( !areAllTutorialsCompleted ) {

            CheckTutorialTriggers();

            if ( IsTutorialComplete( TutorialType.Sickness ) && !IsTutorialComplete( TutorialType.Reward ) ) {

                instance.StartCoroutine( instance.TutorialCompleteCoroutine() );
            
            }

        }
		
	}
	
	/// <summary>
	/// Timed sequence of 6.25 seconds plus 0.05 per reward coin; with 10 coins that is 6.75
	/// seconds, before any wait on the pet. It shows status texts, completes Reward, pops coins and
	/// reports them, then completes End and toggles the info pop-up.
	/// </summary>
	IEnumerator TutorialCompleteCoroutine() {
		
		yield return new WaitForSeconds(2);
		GameplayUIManager.UpdateStatus("Tutorial Complete");

		yield return new WaitForSeconds(2);
        GameplayUIManager.UpdateStatus(string.Format("Free {0}[Poop]", Constants.TUTORIAL_REWARD_COMPLETION_AMOUNT));
        
		yield return new WaitForSeconds(1);
        EndTutorialByType(TutorialType.Reward); //Reward
		yield return new WaitForSeconds(.25f);
		
        for ( int i = 0 ; i < Constants.TUTORIAL_REWARD_COMPLETION_AMOUNT ; i++ ) {
            yield return new WaitForSeconds(.05f);
            MoneyManager.DoCoinPopUp( MyPet.ai.getPosition );
        }

        GameAnalytics.BonusCoinsTutorial( Constants.TUTORIAL_REWARD_COMPLETION_AMOUNT );
        
		yield return new WaitForSeconds(1);
		
		// Polls every 0.15 seconds. End is completed only once the pet is not paused and no
		// mutation or evolution is imminent.
		while ( MyPet.ai.isPetPaused || MutationManager.imminentMutation || LevelManager.imminentEvolution) {yield return new WaitForSeconds(.15f);}
		EndTutorialByType(TutorialType.End);
        // Waits one frame after End completes before toggling the info pop-up.
        yield return null;
        InfoPopUp.ToggleInfo();


		// If every tutorial is complete by now, this destroys the manager object.
		CheckTutorialTriggers();
		
	}
	
    private static void SetTutorialIDToCompleted( int id, bool sendGameAnalyticsEent = true ) {

        GameSaveManager.AddIntList( GAMESAVE_UNLOCKED_TUTORIALS, id, true, SyncBehaviour.AutoSync );

		// Every completion is reported to analytics, including each one made by FinishAllTutorial.
		GameAnalytics.CompleteTutorialEvent( id );
	}

    /// <summary>
    /// Stops at the first tutorial that is not completed.
    /// </summary>
    public static bool areAllTutorialsCompleted {

		get {
			foreach ( Tutorial tutorial in _tutorials ) {
				
				if (!tutorial.isCompleted) {
					return false;
				}
				
			}
            
            return true;
		}
        
	}

    /// <summary>
    /// Each assistant under the current tutorial's object gets the same trigger three times: as a
    /// start, an end and a skip trigger, in that order.
    /// </summary>
    public static void SendTriggersToCurrentTutorial( TutorialAssistant.Trigger trigger ) {
        if ( instance != null && _currentTutorial != null ) {

            TutorialAssistant[] assistants = _currentTutorial.tutorialGO.GetComponentsInChildren<TutorialAssistant>();
            if ( assistants != null && assistants.Length > 0 ) {

                for ( int i = 0 ; i < assistants.Length ; i++ ) {
                    
                    assistants[ i ].ReceiveStartTrigger( trigger );
                    assistants[ i ].ReceiveEndTrigger( trigger );
                    assistants[ i ].ReceiveSkipTrigger( trigger );
                }

            }

        }

    }
    
	/// <summary>
	/// Completes every tutorial in list order, raising the event and analytics for each, then
	/// unlocks rewards and reloads scene 0. Sickness is completed before Reward, which meets the
	/// reward condition and starts the reward coroutine before the reload.
	/// </summary>
	public static void FinishAllTutorial() {
		
		foreach ( Tutorial tutorial in _tutorials ) {
			
			CompletedATutorial( tutorial );
			
		}

        RewardManager.UnlockFirstReward();
        SkinnerManager.UnlockSkinner();

		Application.LoadLevel(0);
		
	}
	
}
