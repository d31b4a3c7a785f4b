using System.Collections;
using UnityEngine;

/// <summary>
/// The pet becomes bored after some time
/// </summary>
public class BoredomSystem : NeedSystem {
	private const int POINTS_PARTIAL		= 1;
	private const int POINTS_COMPLETION		= 10;

	//can't pat too many times
	private bool _allowPatHead = true;
	private IEnumerator _boredomRoutine;

	//make the timer adjust
	private float _boredomTimer
	{
		get 
		{ 
			// Higher feelings give a longer timer: level 3 or more gives 8.75 seconds, level 1 or
			// 2 gives 7.7, otherwise 7.
			if(PetData.feelingsLevel >= 3)
				return (7 * 1.25f);

			if(PetData.feelingsLevel >= 1)
				return (7 * 1.1f);

			return 7;
		}
	}

	//don't allow people to pat, until the delay is up
	private float _intervalBetweenPat
	{
		get
		{
			// From level 2 the cooldown between pats drops to 0.255 seconds.
			if(PetData.feelingsLevel >= 2)
				return (.3f * .85f);
			
			return .3f;
		}
	}

	//type of system
	protected override void Essentials ()
	{
		title = "BoredomSystem";
	}

	public override void Reset ()
	{
		base.Reset ();
		_allowPatHead = true;

		// Stops any pending pat cooldown, since the flag has already been set back to true.
		StopAllCoroutines();

		stateType = CurrentState.Bored;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init()
	{
		base.Init();
		BackgroundMusicController.PlayAudio(22);

		if(debugMode)
			UnityEngine.Debug.Log("BoredomSystem :: amount of satisfaction needed " + _requiredSatisfactionPoints);

		MyPet.ai.SetCurrentState(CurrentState.Bored, false);
		StartNeedTimer( _boredomTimer );
	}

	protected override void NeedTimerIsUp()
	{
		MyPet.ai.DoDie(DiagnosisType.Boredom, false);
	}

	//called whenever we pat the head
	public void BoredomCheck(int satisfactionPoint)
	{
		if(MyPet.ai.CheckState(CurrentState.Dead) || 
			ClutterManager.generatingOfflinePoop)
			return;

		//check if its allowed to pat the head too much
		if(!MyPet.ai.CheckState(CurrentState.Bored) && !_allowPatHead)
		{
			MyPet.ai.DoDie(DiagnosisType.Overpoke, false);
			return;
		}

		//if he just poked the pet by accident
		if(!MyPet.ai.CheckState(CurrentState.Bored))
		{
			MyPet.ai.DoPoke();
			ScoreManager.AddScore(POINTS_PARTIAL, false);
			StartCoroutine(AllowPatHeadCoroutine());
			_allowPatHead = false;
			return;
		}

		// Each pat while bored restarts the need timer.
		StartNeedTimer(_boredomTimer);

		//store the points from pet satisfaction
		_currentSatisfactionPoints += satisfactionPoint;

		if(debugMode)
			UnityEngine.Debug.Log(_currentSatisfactionPoints + " VS " + _requiredSatisfactionPoints);
		
		//done
		if( _currentSatisfactionPoints == _requiredSatisfactionPoints )
		{
			TutorialManager.EndTutorialByType(TutorialType.Boredom);
			MyPet.ai.DoSatisfied();
			MyPet.ai.SetCurrentState(CurrentState.Estatic, false);
			GameplayUIManager.HideBubble();

			ScoreManager.AddScore(POINTS_COMPLETION, true);
		}
		//failed
		else if (_currentSatisfactionPoints > _requiredSatisfactionPoints)
		{
			UnityEngine.Debug.Log(_currentSatisfactionPoints + " > " + _requiredSatisfactionPoints);

			MyPet.ai.DoDie(DiagnosisType.Overpoke, false);
		}
		else
		{
			MyPet.ai.DoPoke();
			ScoreManager.AddScore(POINTS_PARTIAL, true);
		}

		//start a timer that doesnt allow someone to instantly spam the pet
		StartCoroutine(AllowPatHeadCoroutine());	
		_allowPatHead = false;
	}

	//toggle whether or not we can pat the head
	IEnumerator AllowPatHeadCoroutine()
	{
		yield return new WaitForSeconds(_intervalBetweenPat);
		
		_allowPatHead = true;
	}

	private static BoredomSystem _instance;
	public static BoredomSystem instance
	{
		get 
		{
			if(_instance == null)
				_instance = FindObjectOfType<BoredomSystem>(); 

			return _instance;
		}
	}
}
