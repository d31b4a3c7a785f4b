/*
 * Runs its registered assistants as one tutorial scene object. On Start it registers itself as the
 * instance of TutorialManager's current tutorial. Each Update enables the assistants once, then
 * ends the tutorial when the progress count reaches the assistant count or any assistant has
 * failed. Ending resets the assistants, enables the chained nextTutorial or else ends the managed
 * tutorial, and destroys this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialInstance : MonoBehaviour {
	
	/// <summary>
	/// Only the last instance in a chain, the one with no nextTutorial, tells TutorialManager that
	/// the tutorial is over.
	/// </summary>
	public TutorialInstance nextTutorial;
	
	private List<TutorialAssistant> _assistants = new List<TutorialAssistant>();
	private int _progressCounter;
	private int _assistantFailCounter;
	private bool _isRunning;
	
	public bool isRunning {
		get {
			return _isRunning;
		}
	}
	
	void Start() {
		
		Init();
		
	}
	
	void StartTutorial() {
		
		// Called from every Update, but the assistants are enabled only on the first call.
		if ( _isRunning ) { return; }
		
		for ( int i = 0 , imax = _assistants.Count ; i < imax ; i++ ) {
			
			_assistants[ i ].enabled = true;
			
		}
		
		_isRunning = true;
		
	}
	
	void EndTutorial() {
		
		Reset();
		ResetAssistants();
		
		if ( nextTutorial != null ) {
			nextTutorial.enabled = true;
		}else {
			
			TutorialManager.EndCurrentTutorial();
			
		}
		
		Destroy( gameObject );
		
	}
	
	public void RegisterAssistant( TutorialAssistant ta ) {

		if ( _assistants == null ) {
            _assistants = new List<TutorialAssistant>();
		}

		if ( ta == null || _assistants.Contains( ta ) ) {
			return;
		}

		_assistants.Add( ta );

	}

	public void ProgressIncreament() {

		_progressCounter++;

	}

	public void AssistantFail() {

		_assistantFailCounter++;
		
	}

	void Init() {

		TutorialManager.RegisterCurrentTutorialInstance( this );

	}

	void Reset() {

	}

	void ResetAssistants() {

		if ( _assistants == null && _assistants.Count == 0 ) {
			return;
		}

		for ( int i = 0 ; i < _assistants.Count ; i++ ) {

			_assistants[ i ].Reset();

		}

	}

	void Update() {

		StartTutorial();

		// Progress is a plain count. With 3 assistants, any three ProgressIncreament calls end it.
		// With no assistants, 0 equals 0 and the first Update ends it.
		if ( _progressCounter == _assistants.Count || _assistantFailCounter > 0 ) {

			EndTutorial();
			
		}

	}

}
