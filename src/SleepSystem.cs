/*
 * Implements the sleep need as a light-driven state machine on top of NeedSystem. Init toggles the
 * light source on, makes the pet tired and starts the insomnia countdown. SleepCheck, called with
 * the light state, turns lights off while tired into sleep, lights on while asleep into death,
 * lights on during the awakening window into success, and lights off in any other state into a
 * four-second fear countdown. WakeCoroutine counts sleep seconds and then opens the awakening
 * window. The pause overrides stop and restart whichever timer belongs to the pet's current state.
 */
using System;
using System.Collections;
using UnityEngine;

public class SleepSystem : NeedSystem
{
	/// <summary>
	/// With the base one-second countdown, 8.25 and 8.1 both run nine ticks (8.25, 7.25 and so on
	/// down to 0.25 all count), while 7 runs seven, so either upgrade adds two seconds before
	/// insomnia.
	/// </summary>
	private float _noSleepTimer
	{
		get
		{
			if (PetData.sleepLevel >= 3)
			{
				return 8.25f;
			}
			if (PetData.sleepLevel >= 1)
			{
				return 8.1f;
			}
			return 7f;
		}
	}

	protected override void Essentials()
	{
		title = "SleepSystem";
	}

	public override void Reset()
	{
		base.Reset();
		StopAllCoroutines();
		stateType = CurrentState.Tired;
	}

	/// <summary>
	/// _requiredSatisfactionPoints, drawn by base.Init, is used as seconds of sleep.
	/// </summary>
	public override void Init()
	{
		base.Init();
		if (debugMode)
		{
			Debug.Log("SleepSystem :: amount of sleep needed in seconds " + _requiredSatisfactionPoints);
		}
		LightSource.instance.Toggle(true);
		MyPet.ai.DoTired();
		StopAllCoroutines();
		StartNeedTimer(_noSleepTimer);
		// The counters are cleared before SleepCheck, so a pet put to sleep at once because the
		// light is already off starts from zero.
		_sleepTime = 0f;
		_deltaAwakeningTime = 0f;
		if (!LightSource.lightOn)
		{
			SleepCheck(false);
		}
	}

	protected override void NeedTimerIsUp()
	{
		MyPet.ai.DoDie(DiagnosisType.Insomnia);
	}

	/// <summary>
	/// Nothing happens for a dead pet or an ended game.
	/// </summary>
	public void SleepCheck(bool lightsOn)
	{
		if (MyPet.ai.CheckState(CurrentState.Dead) || GameManager.gameEnd)
		{
			return;
		}
		if (MyPet.ai.CheckState(CurrentState.Tired) && !lightsOn)
		{
			if (debugMode)
			{
				Debug.Log(name + " SleepSystem :: SleepCheck - pet will be put to sleeping");
			}
			StopNeedTimer();
			MyPet.ai.DoSleep();
			// Started by name so that PauseNeedTimer can stop it.
			StartCoroutine("WakeCoroutine");
		}
		else if (MyPet.ai.CheckState(CurrentState.Asleep) && lightsOn)
		{
			if (debugMode)
			{
				Debug.Log(name + "SleepSystem :: SleepCheck - pet will be killed due to lack of sleep");
			}
			MyPet.ai.DoDie(DiagnosisType.SleepDeprivation);
		}
		else if (MyPet.ai.CheckState(CurrentState.Awakening) && lightsOn)
		{
			TutorialManager.EndTutorialByType(TutorialType.Sleep);
			if (debugMode)
			{
				Debug.Log(name + "SleepSystem :: SleepCheck - pet will be awaken and satisfied.");
			}
			ScoreManager.AddScore(POINTS_COMPLETION);
			MyPet.ai.DoSatisfied();
			LightSource.instance.Toggle(false);
		}
		else if (!lightsOn)
		{
			if (debugMode)
			{
				Debug.Log(name + "SleepSystem :: SleepCheck - pet will its not asleep, tired, awaken so pet will become afraid.");
			}
			MyPet.ai.DoAfraid();
			StartCoroutine("AfraidCoroutine");
		}
		else if (lightsOn)
		{
			MyPet.ai.DoNormal();
			StopCoroutine("AfraidCoroutine");
		}
	}

	/// <summary>
	/// _sleepTime is not reset here, so a resume continues the count. Waking needs more than the
	/// required value: with 2, ticks reach 1, 2 and 3, and the pet wakes after three seconds having
	/// earned three partial points.
	/// </summary>
	private IEnumerator WakeCoroutine()
	{
		if (debugMode)
		{
			Debug.Log("SleepSystem :: WakeFromSleepCoroutine - Sleeping for " + _requiredSatisfactionPoints + "s");
		}
		for (;;){
			yield return new WaitForSeconds(1f);
			_sleepTime += 1f;
			ScoreManager.AddScore(POINTS_PARTIAL);
			if (_sleepTime > _requiredSatisfactionPoints)
			{
				break;
			}
		}
		MyPet.ai.DoWakeUp();
		// The awakening window lasts AFRAID_TIMER seconds; if the light is not switched on in
		// time, the pet dies of hypersomnia.
		StartCoroutine("AwakeningCoroutine", AFRAID_TIMER);
	}

	private IEnumerator AwakeningCoroutine(float targetTime)
	{
		float i = targetTime;
		// What is left after each tick is kept for a resume, from the start of the window on.
		_deltaAwakeningTime = i;
		while (i > 0f)
		{
			yield return new WaitForSeconds(1f);
			_deltaAwakeningTime = i - 1;
			i--;
		}
		MyPet.ai.DoDie(DiagnosisType.Hypersomnia);
	}

	private IEnumerator AfraidCoroutine()
	{
		// Time while the pet is paused does not count, whichever need is current.
		float i = AFRAID_TIMER;
		while (i > 0f)
		{
			yield return null;
			if (!MyPet.ai.isPetPaused)
				i -= Time.deltaTime;
		}
		MyPet.ai.DoDie(DiagnosisType.Nyctophobia);
	}

	/// <summary>
	/// Which coroutine is stopped depends on the state, but _isPaused is set in every state, so
	/// ResumeNeedTimer acts only after a pause. AfraidCoroutine is not stopped here.
	/// </summary>
	public override void PauseNeedTimer()
	{
		_isPaused = true;
		if (MyPet.ai.CheckState(CurrentState.Tired))
		{
			Debug.Log(title + " PauseNeedTimer remainingtime " + _deltaTime);
			StopCoroutine("StartNeedCoroutine");
		}
		else if (MyPet.ai.CheckState(CurrentState.Asleep))
		{
			Debug.Log(title + " PauseNeedTimer SleepTime " + _sleepTime);
			StopCoroutine("WakeCoroutine");
		}
		else if (MyPet.ai.CheckState(CurrentState.Awakening))
		{
			Debug.Log(title + " PauseNeedTimer Awakening " + _deltaAwakeningTime);
			StopCoroutine("AwakeningCoroutine");
		}
	}

	/// <summary>
	/// Restarts the coroutine that matches the state at resume time, so if the state changed during
	/// the pause, the timer that restarts follows the new state.
	/// </summary>
	public override void ResumeNeedTimer()
	{
		if (!_isPaused)
		{
			return;
		}
		_isPaused = false;
		if (MyPet.ai.CheckState(CurrentState.Tired))
		{
			Debug.Log(title + " ResumeNeedTimer remainingtime " + _deltaTime);
			StartCoroutine("StartNeedCoroutine", _deltaTime);
		}
		else if (MyPet.ai.CheckState(CurrentState.Asleep))
		{
			Debug.Log(title + " ResumeNeedTimer SleepTime " + _sleepTime);
			StartCoroutine("WakeCoroutine");
		}
		else if (MyPet.ai.CheckState(CurrentState.Awakening))
		{
			Debug.Log(title + " ResumeNeedTimer Awakening " + _deltaAwakeningTime);
			StartCoroutine("AwakeningCoroutine", _deltaAwakeningTime);
		}
	}

	private const int POINTS_PARTIAL = 1;

	private const int POINTS_COMPLETION = 10;

	private const float AFRAID_TIMER = 4f;

	private const float AWAKENING_TIMER = 4f;

	private float _sleepTime;

	private float _deltaAwakeningTime;

	/// <summary>
	/// Found lazily with FindObjectOfType and cached; it stays null while no SleepSystem exists in
	/// the scene.
	/// </summary>
	public static SleepSystem instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SleepSystem>();
			}
			return _instance;
		}
	}

	private static SleepSystem _instance;
}
