/*
 * Keeps a grid of timed status slots in step with game events: one slot per running mutation, a
 * single evolution slot, and handlers for the skinner boost. Manager events subscribed in OnEnable
 * add, update and remove slots, and OnDisable removes the same handlers. Dying, reviving and the
 * pet pause toggle hide or show all the groups together. Most changes only set the grid's
 * repositionNow flag and leave the layout to the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UITimedSlots : MonoBehaviour
{
	[SerializeField] UIGrid _itemGrid;
	[SerializeField] GameObject _mutationSlotPrefabGO;
	[SerializeField] UIEvolutionTimedSlot _evolutionSlot;

	/// <summary>
	/// Cached from _evolutionSlot by whichever toggling method first needs it.
	/// </summary>
	GameObject _evoTimedSlotGO;

	/// <summary>
	/// Events find their slot through its MutationSeedData, via GetMutationSlotByData.
	/// </summary>
	List<UIMutionTimedSlot> _mutationItemSlots = new List<UIMutionTimedSlot>();

	private void OnEnable()
	{
		MutationManager.OnAddNewMutation += AddMutationSlot;
		MutationManager.OnUpdateMutation += UpdateMutationSlot;
		MutationManager.OnMutationComplete += DestroyMutationSlot;

		LevelManager.OnInitEvolution += ActiveEvolutionSlot;
		LevelManager.OnUpdateEvolution += UpdateEvolutionSlot;
		LevelManager.OnEvolutionEnd += DisableEvolutionSlot;

		SkinnerManager.OnInitSkinnerBoost += ActiveSkinnerBoostSlot;
		SkinnerManager.OnUpdateSkinnerBoost += UpdateSkinnerboostSlot;
		SkinnerManager.OnSkinnerBoostEnd += DisableSkinnerboostSlot;

		StateManager.OnDyingState += HideTimedSlots;
		StateManager.OnReviveState += ShowTimedSlots;

		// The flag of the pet pause event is passed straight on: true shows the slots and false
		// hides them.
		PetAI.onTogglePausePetEvent += ToggleTimeSlots;
	}

	private void ToggleTimeSlots(bool show = true)
	{
		if (show == true)
		{
			ShowTimedSlots();
		}
		else
		{
			HideTimedSlots();
		}
	}

	private void HideTimedSlots()
	{
		ToggleMutationSlots(false);
		ToggleEvolutionSlot(false);
		ToggleSkinnerSlot(false);
	}

	private void ShowTimedSlots()
	{
		ToggleMutationSlots(true);
		ToggleEvolutionSlot(true);
		ToggleSkinnerSlot(true);
	}

	private void ToggleMutationSlots(bool show = true)
	{
		foreach (UIMutionTimedSlot slot in _mutationItemSlots)
		{
			slot.gameObject.SetActive(show);
		}

		// Only sets the flag; the grid applies the layout when it next handles the flag.
		_itemGrid.repositionNow = true;
	}

	void AddMutationSlot(MutationSeedData mutationSeedData, TimeSpan timeSpan)
	{
		GameObject slotGO = NGUITools.AddChild(_itemGrid.gameObject, _mutationSlotPrefabGO);
		UIMutionTimedSlot slot = slotGO.GetComponent<UIMutionTimedSlot>();

		// A prefab without a UIMutionTimedSlot component is not tracked in the list.
		if (slot == null)
		{
			return;
		}

		// Initialize and add to List.
		slot.Init(mutationSeedData, timeSpan);
		_mutationItemSlots.Add(slot);
		_itemGrid.repositionNow = true;
	}

	void UpdateMutationSlot(MutationSeedData mutationSeedData, TimeSpan timeSpan)
	{
		// An update for a mutation that has no slot is ignored.
		UIMutionTimedSlot slot = GetMutationSlotByData(mutationSeedData);
		if (slot == null)
		{
			return;
		}

		slot.UpdateInfo(timeSpan);
	}

	void DestroyMutationSlot(MutationSeedData mutationSeedData)
	{
		UIMutionTimedSlot slot = GetMutationSlotByData(mutationSeedData);
		if (slot == null)
		{
			return;
		}

		_mutationItemSlots.Remove(slot);
		// Removed from the list before destruction, so later lookups cannot return this slot.
		Destroy(slot.gameObject);
		_itemGrid.repositionNow = true;
	}

	UIMutionTimedSlot GetMutationSlotByData(MutationSeedData mutationSeedData)
	{
		for (int i = 0; i < _mutationItemSlots.Count; i++)
		{
			UIMutionTimedSlot slot = _mutationItemSlots[i];
			// Returns the first slot whose data equals the argument, or null if none matches.
			if (slot.mutationSeedData == mutationSeedData)
			{
				return slot;
			}
		}

		return null;
	}

	void ActiveEvolutionSlot(EvolutionData evoData, TimeSpan timeSpan)
	{
		if (_evoTimedSlotGO == null)
		{
			_evoTimedSlotGO = _evolutionSlot.gameObject;
		}

		// Reactivated before Init, so a slot hidden after an earlier evolution shows again with
		// the new time.
		_evoTimedSlotGO.SetActive(true);

		_evolutionSlot.Init(evoData, timeSpan);
		_itemGrid.repositionNow = true;
	}

	void UpdateEvolutionSlot(TimeSpan timeSpan)
	{
		_evolutionSlot.UpdateInfo(timeSpan);
	}

	private void DisableEvolutionSlot()
	{
		_evolutionSlot.gameObject.SetActive(false);
		_itemGrid.repositionNow = true;
	}

	private void ToggleEvolutionSlot(bool show = true)
	{
		// Showing restores the evolution slot only while an evolution is scheduled; hiding always
		// applies.
		if (show && !LevelManager.scheduledForEvolution)
		{
			return;
		}

		if (_evoTimedSlotGO == null)
		{
			_evoTimedSlotGO = _evolutionSlot.gameObject;
		}

		_evoTimedSlotGO.SetActive(show);
		_itemGrid.repositionNow = true;
	}

	void ActiveSkinnerBoostSlot(TimeSpan timeSpan)
	{
		// No skinner slot object is handled here, so the start, update and end of a boost only
		// affect the grid flag.
		_itemGrid.repositionNow = true;
	}

	void UpdateSkinnerboostSlot(TimeSpan timeSpan)
	{
	}

	void DisableSkinnerboostSlot()
	{
		_itemGrid.repositionNow = true;
	}

	void ToggleSkinnerSlot(bool show = true)
	{
		// Showing is skipped when no skinner boost is active; otherwise only the grid flag is set.
		if (show && !SkinnerManager.boostedSkinner)
		{
			return;
		}

		_itemGrid.repositionNow = true;
	}

	void OnDisable()
	{
		// Removes the same handlers that OnEnable added, so a disabled object receives no manager
		// events.
		MutationManager.OnAddNewMutation -= AddMutationSlot;
		MutationManager.OnUpdateMutation -= UpdateMutationSlot;
		MutationManager.OnMutationComplete -= DestroyMutationSlot;

		LevelManager.OnInitEvolution -= ActiveEvolutionSlot;
		LevelManager.OnUpdateEvolution -= UpdateEvolutionSlot;
		LevelManager.OnEvolutionEnd -= DisableEvolutionSlot;

		SkinnerManager.OnInitSkinnerBoost -= ActiveSkinnerBoostSlot;
		SkinnerManager.OnUpdateSkinnerBoost -= UpdateSkinnerboostSlot;
		SkinnerManager.OnSkinnerBoostEnd -= DisableSkinnerboostSlot;

		StateManager.OnDyingState -= HideTimedSlots;
		StateManager.OnReviveState -= ShowTimedSlots;

		PetAI.onTogglePausePetEvent -= ToggleTimeSlots;
	}
}
