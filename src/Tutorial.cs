/*
 * Holds one tutorial's identity, its runtime handles and an optional validator, and derives its
 * state from them. The id is the TutorialType's integer value, and completion is looked up under
 * that id through TutorialManager. isRunning needs a spawned object and a registered
 * TutorialInstance that reports running. isValidated decides whether TutorialManager may pick this
 * tutorial. Reset destroys the spawned object and drops the instance.
 */
using UnityEngine;
using System;

public class Tutorial {
	
	public const string TUTORIAL_PATH = "Tutorials/";
	
	public Tutorial( TutorialType tType, string fileName = "", Type validatorType = null ) {

		this.id = (int)tType;
		this.tutorialType = tType;
		this.fileName = fileName;

		tutorialGO = null;
		currentInstance = null;
		validator = null;

        // A validator is created only when the given type derives from TutorialValidator. Any
        // other type is silently ignored and leaves validator null.
        if ( validatorType != null && typeof( TutorialValidator ).IsAssignableFrom( validatorType ) ) {

            validator = (TutorialValidator)Activator.CreateInstance( validatorType );
                                
		}

	}

    public int id
    {
		get;
		private set;
	}

    public TutorialType tutorialType
    {
        get;
        private set;
    }

	public string fileName {
		get;
		private set;
	}

    public GameObject tutorialGO
    {
        get;
        private set;
    }

    public TutorialInstance currentInstance
    {
        get;
        private set;
    }

    public TutorialValidator validator
    {
        get;
        private set;
    }

	public bool isRunning {
		get {
			return tutorialGO != null && currentInstance != null && currentInstance.isRunning;
		}
	}

	public bool isCompleted {
        get {
            return ( TutorialManager.IsTutorialIDComplete( id ) );

		}
	}

	public bool isValidated {
		get {

			// With no validator this returns true even for a completed tutorial; TutorialManager
			// skips completed ones before asking.
			if ( validator == null ) { return true; }

            return ( validator.IsValidated() && !isCompleted );
		}
	}
	
	/// <summary>
	/// Reached through TutorialManager.RegisterCurrentTutorialInstance, and it replaces any
	/// instance set earlier.
	/// </summary>
	public void RegisterCurrentInstance(TutorialInstance current) {
		
		currentInstance = current;
		
	}

    public void Reset() {
		
		if ( tutorialGO != null ) {
            
			UnityEngine.Object.Destroy( tutorialGO );
            tutorialGO = null;
		
		}
		
		currentInstance = null;
		
	}
    
    public override string ToString() {

        return string.Format ("[Tutorial: id={0}, type:{1}, fileName={2}, tutorialGO={3}, currentInstance={4}, validator={5}, isRunning={6}, isCompleted={7}, isValidated={8}]", id, tutorialType, fileName, tutorialGO, currentInstance, validator, isRunning, isCompleted, isValidated);
    
    }
}
