/*
 * Base behaviour shared by the needs: a required satisfaction amount, a pausable one-second
 * countdown that ends in NeedTimerIsUp, and the hand-off to the pet AI when the need is met.
 * Subclasses set their title in Essentials, which Awake calls, set stateType in Reset, and call
 * base.Init before their own setup. The countdown coroutine is started by name so that
 * PauseNeedTimer and StopNeedTimer can stop it by name. _deltaTime carries the remaining seconds
 * across a pause.
 */
using System;
using System.Collections;
using UnityEngine;

public class NeedSystem : MonoBehaviour
{
	public string title;

	public bool debugMode;

	protected bool _isPaused;

	protected int _requiredSatisfactionPoints;

	protected int _currentSatisfactionPoints;

	public int maxRequiredSatisfactionPoints = 3;

	public int minRequiredSatisfactionPoints = 1;

	/// <summary>
	/// Weight used by MechanicManager.GetRandomUnlockSystem; 0 keeps the system out of that pick.
	/// </summary>
	public int frequency = 1;

	protected float _deltaTime = 0f;

	[HideInInspector]
	public CurrentState stateType = CurrentState.Normal;

	private void Awake()
	{
		Essentials();
	}

	protected virtual void Essentials()
	{
	}

	public virtual void Reset()
	{
		_requiredSatisfactionPoints = 0;
		_currentSatisfactionPoints = 0;
	}

	public virtual void Init()
	{
		// The int Range excludes its upper bound, hence the + 1: the defaults give 1, 2 or 3.
		_requiredSatisfactionPoints = UnityEngine.Random.Range(minRequiredSatisfactionPoints, maxRequiredSatisfactionPoints + 1);
		_currentSatisfactionPoints = 0;
		StopAllCoroutines();
		MyPet.ai.SetCurrentState(stateType);
	}

	protected void StartNeedTimer(float time)
	{
		if (MyPet.ai.currentNeed != this)
		{
			return;
		}
		_isPaused = false;
		StopNeedTimer();
		_deltaTime = time;
		StartCoroutine("StartNeedCoroutine", time);
	}

	protected virtual IEnumerator StartNeedCoroutine(float targetTime)
	{
		float i = targetTime;
		while (i > 0f)
		{
			yield return new WaitForSeconds(1f);
			// Holds what is left after this tick, so a resume restarts from there and a finished
			// countdown leaves nothing to restart.
			_deltaTime = i - 1;
			i--;
		}
		NeedTimerIsUp();
	}

	protected virtual void NeedTimerIsUp()
	{
	}

	public virtual void PauseNeedTimer()
	{
		Debug.Log(title + " PauseNeedTimer remainingtime " + _deltaTime);
		_isPaused = true;
		StopCoroutine("StartNeedCoroutine");
	}

	public virtual void ResumeNeedTimer()
	{
		if (!_isPaused)
		{
			return;
		}
		Debug.Log(title + " ResumeNeedTimer remainingtime " + _deltaTime);
		_isPaused = false;
		if (_deltaTime <= 0f)
		{
			return;
		}
		StartCoroutine("StartNeedCoroutine", _deltaTime);
	}

	protected void StopNeedTimer()
	{
		StopCoroutine("StartNeedCoroutine");
	}

	public virtual void NeedFullfiled()
	{
		MyPet.ai.DoSatisfied();
	}

	public void StopRunning()
	{
		StopAllCoroutines();
	}
}
