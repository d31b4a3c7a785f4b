/*
 * Turns pet actions into Animator parameters: each method sets an integer parameter first and then
 * fires the trigger that reads it.
 */
using UnityEngine;
using System.Collections;

public class PetAnimationController : MonoBehaviour
{
	#region Variables
	public BloodController bloodController;
	public Animator _myAnim;
	#endregion


	#region Methods
	private void Awake ()
	{
		// Replaces any Animator assigned in the Inspector with the one on this GameObject.
		_myAnim = GetComponent<Animator>();
	}

	public void DoRevive ()
	{
		if (_myAnim != null) { 
			_myAnim.SetTrigger("Revive"); 
		}

		// Right after the revive trigger, Reset clears the blood effect and returns the pet to
		// idle.
		Reset();
	}

	public void Reset ()
	{
		if (bloodController != null) {
			bloodController.ResetBloodExplosion();
		}

		SetAnimState (PetAnimationNames.IDLE);
	}

	public void DoLevelUp (int lvl,bool isLoad =false)
	{
		_myAnim.SetInteger("PetLvl",lvl);
		_myAnim.SetTrigger("PetEvolve");

		// Action 5 plays only for a live level up, not when a saved level is being restored.
		if (!isLoad)
			SetActionState (5);
	}

	/// <summary>
	/// Must be started with StartCoroutine; it returns the pet to idle after two seconds.
	/// </summary>
	public IEnumerator DoNormalCoroutine ()
	{
		yield return new WaitForSeconds (2f);
		SetAnimState (PetAnimationNames.IDLE);
	}

	public void Die (int dieInt)
	{
		_myAnim.SetInteger("DeathInt",dieInt);
		_myAnim.SetTrigger("Die");
	}

	public void DoPoke ()
	{
		_myAnim.SetTrigger("pat");
		// Sets the state without firing StateChange, so only the pat trigger fires here.
		_myAnim.SetInteger("StateInt", PetAnimationNames.IDLE);
	}

	public void DoNormal ()
	{
		SetAnimState(PetAnimationNames.IDLE);
	}

	public void SetAnimState (int stateInt)
	{
		if (_myAnim == null) {
			return;
		}

		
		_myAnim.SetInteger("StateInt", stateInt);
		_myAnim.SetTrigger("StateChange");
	}
	
	public void SetActionState (int actionInt)
	{
		_myAnim.SetInteger("ActionInt", actionInt);
		_myAnim.SetTrigger("ActionGo");
	}
	#endregion

	#region Debug
	[ContextMenu("Test Level Up")]
	public void TestLevelUp ()
	{
		// Int Random.Range excludes the top value, so the level is 1 to 5.
		_myAnim.SetInteger("PetLvl", Random.Range(1,6));
		_myAnim.SetTrigger("PetEvolve");
	}
	#endregion

}
