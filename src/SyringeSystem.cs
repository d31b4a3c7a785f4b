/*
 * Implements the syringe need: Init marks the pet sick, and two seconds later toggles the syringe
 * UI in use mode. Once a syringe is chosen, a pet that is still sick gets a 15-second countdown.
 * It ends in death from vitamin deficiency unless the need is fulfilled, which also ends the
 * sickness tutorial.
 */
using System;
using System.Collections;
using UnityEngine;

public class SyringeSystem : NeedSystem
{
	private const float _syringeTime = 15f;

	protected override void Essentials()
	{
		title = "SyringeTime";
	}

	public override void Reset()
	{
		base.Reset();
		// base.Init applies this state first, and Init then replaces it with Sick.
		stateType = CurrentState.Growing;
	}

	public override void Init()
	{
		base.Init();
		if (debugMode)
		{
			Debug.Log("SyringeSystem :: need a needle! ");
		}
		MyPet.ai.SetCurrentState(CurrentState.Sick);
		StartCoroutine(SyringeAnimCoroutine());
	}

	private IEnumerator SyringeAnimCoroutine()
	{
		yield return new WaitForSeconds(2f);
		UISyringe.Toggle(SyringeMode.Use);
		MyPet.ai.SetCurrentState(CurrentState.Sick);
		yield break;
	}

	public void ChoosedSyringe()
	{
		if (MyPet.ai.currentState != CurrentState.Sick)
		{
			MyPet.ai.DoNormalState();
		}
		SyringeMechanic.instance.Toggle();
		if (MyPet.ai.currentState == CurrentState.Sick)
		{
			StartNeedTimer(_syringeTime);
		}
		else
		{
			MyPet.ai.DoNormalState();
		}
		SyringeManager.ToggleEnableSyringeButton(false);
	}

	protected override void NeedTimerIsUp()
	{
		MyPet.ai.DoDie(DiagnosisType.VitaminDeficiency);
	}

	public override void NeedFullfiled()
	{
		base.NeedFullfiled();
		TutorialManager.EndTutorialByType(TutorialType.Sickness);
	}

	public static SyringeSystem instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<SyringeSystem>();
			}
			return _instance;
		}
	}

	private static SyringeSystem _instance;
}
