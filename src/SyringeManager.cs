/*
 * Keeps the player's syringe inventory as static state: owned syringes, a queue of overflow
 * syringes that found no free slot, and counts of unlocked and locked slots. LoadData rebuilds the
 * owned list from the save dictionary keyed by mutation ID with charge as value; Start then
 * broadcasts the slot counts and syringe list so the UI can build its grid. AddSyringe merges an
 * equal syringe's charges, fills a free slot, or queues an overflow and asks the player to make
 * room. Removal and consumption act on SyringeItemSlot.lastSelected, and the remaining methods
 * give random syringe rolls plus price and colour tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using P31RestKit;

public class SyringeManager : MonoBehaviour
{
	public delegate void ActionDelegate();
	public static event ActionDelegate OnUnlimitedSlots;
	public delegate void UpdateSyringeSlotDelegate(SyringeItemSlot syringeSlot);
	public static event UpdateSyringeSlotDelegate OnEmptySyringeSlot;
	public delegate void AddSlotDelegate(int count = 1);
	public static event AddSlotDelegate OnAddSlots;
	public static event AddSlotDelegate OnAddUnlockedSlots;
	public static event AddSlotDelegate OnAddLockedSlots;
	public delegate void SyringeSetDelegate(List<Syringe> syringes);
	public static event SyringeSetDelegate OnSetSyringes;
	public delegate void UpdateSyringeDelegate(Syringe syringe);
	public static event UpdateSyringeDelegate OnUpdateSyringe;
	public static event UpdateSyringeDelegate OnAddSyringe;
	public static event UpdateSyringeDelegate OnAddSkinnerSyringe;

	private static List<Syringe> _overflowSyringes = new List<Syringe>();
	/// <summary>
	/// The head of the overflow queue, or null when the queue is empty; slots and message boxes
	/// read only this entry.
	/// </summary>
	public static Syringe overflowSyringe { get { return _overflowSyringes.Count > 0 ? _overflowSyringes[0] : null; } }

	private const string GAMESAVE_OWNED_SYRINGES = "ownedSyringes";
	private const string GAMESAVE_NUM_UNLOCKED_SLOTS = "numUnlockedSlots"; 

	private const int VERSION = 4;
	private const int ITEMS_PER_PAGE = 16;
	private const int ITEMS_PER_ROW = 4;

	private const string PREF_SYRINGE = "SyringeItem";
	private const int MAX_SYRINGE = 99;

	public static int basicMutationID = 1;

	private static int _unlockedSlotCount = 0;
	private static int _lockedSlotCount = 0;
	/// <summary>
	/// Total cells in the grid, locked and unlocked.
	/// </summary>
	private static int _slotCount { get { return _unlockedSlotCount + _lockedSlotCount; } }
	/// <summary>
	/// Unlimited shop mode counts as always having room.
	/// </summary>
	public static bool hasAvailableSlot { get { return ShopManager.isUnlimited || emptySlotCount > 0; } }
	/// <summary>
	/// Unlocked cells not yet holding a syringe; negative if more syringes are owned than unlocked.
	/// </summary>
	private static int emptySlotCount { get { return _unlockedSlotCount - _ownedSyringes.Count; } }
	private static List<Syringe> _ownedSyringes = new List<Syringe>();
	private static Dictionary<int, int> _persistentOwnedSyringes = new Dictionary<int, int>();
	public static int ownedSyringeCount { get { return _ownedSyringes.Count; } }

	/// <summary>
	/// Resets the slot counts and the owned list before rebuilding, so calling it again does not
	/// duplicate entries.
	/// </summary>
	public static void LoadData()
	{
		_unlockedSlotCount = 0;
		_lockedSlotCount = 0;
		_ownedSyringes = new List<Syringe>();
		_persistentOwnedSyringes = GameSaveManager.GetIntDictionary(GAMESAVE_OWNED_SYRINGES);
		if (GameManager.freshInstall)
		{
			// On a fresh install the default syringe is written to the save under its mutation ID
			// with its charge.
			Syringe basicSyringe = new Syringe();
			GameSaveManager.AddIntDictionary(GAMESAVE_OWNED_SYRINGES, basicSyringe.mutationID, basicSyringe.charge, true, SyncBehaviour.AutoSync);
		}
		// Each saved entry becomes one Syringe built from the mutation looked up by the key, so
		// one syringe exists per mutation ID.
		for (int i = 0; i < _persistentOwnedSyringes.Values.Count; i++)
		{
			int key = _persistentOwnedSyringes.Keys.ElementAt(i);
			int charge = _persistentOwnedSyringes[key];
			Syringe s = new Syringe(MutationDatabase.GetItemById(key), 1f, charge);
			_ownedSyringes.Add(s);
		}
	}

	public static void ToggleEnableSyringeButton(bool enable = true)
	{
		if (onToggleEnableSyringeButtonEvent != null) onToggleEnableSyringeButtonEvent(enable);
	}

	public static event UnityAction<bool> onToggleEnableSyringeButtonEvent;
	
	/// <summary>
	/// Coroutine that spreads setup over frames: slots are unlocked (8 by default), the owned list
	/// is broadcast a frame later, and locked buffer slots are added a frame after that.
	/// </summary>
	private IEnumerator Start()
	{
		UnlockSlots(GameSaveManager.GetInt(GAMESAVE_NUM_UNLOCKED_SLOTS, 8), true);
		yield return null;
		if (OnSetSyringes != null) OnSetSyringes(_ownedSyringes);
		yield return null;

		// Pads the grid with locked slots: 8 unlocked gives 16 - 8 = 8 locked; 16 unlocked gives
		// 0, raised to 4; 20 unlocked gives -4, raised in steps of 4 to 4, so at least one locked
		// row follows.
		int neededBufferSlots = ITEMS_PER_PAGE - _unlockedSlotCount;
		if (!ShopManager.isUnlimited)
		{
			int extraBufferSlot = 0;
			while(extraBufferSlot + neededBufferSlots <= 0)
			{
				extraBufferSlot += ITEMS_PER_ROW;
			}
			neededBufferSlots += extraBufferSlot;
		}
		else
		{
			// In unlimited mode no buffer is added, so both calls below receive 0.
			neededBufferSlots = 0;
		}

		if (ShopManager.isUnlimited)
		{
			AddLockSlots(neededBufferSlots);
			UnlockSlots(neededBufferSlots);
		}
		else
		{
			AddLockSlots(neededBufferSlots);
		}
		
	}

	/// <summary>
	/// Unlocks every currently locked slot at once.
	/// </summary>
	public static void SetToUnlimitedSlots()
	{
		UnlockSlots(_lockedSlotCount, true);
	}

	public static void UnlockLockSlot()
	{
		bool unlimited = ShopManager.isUnlimited;
		// Works out how many locked slots remain after this unlock. Limited mode: 8 unlocked, 1
		// locked gives 9 - 9 = 0, raised to 4, so four locked slots are added before one is
		// unlocked. With 3 locked it gives 11 - 9 = 2, so no extra slots are added.
		int neededBufferSlots = _slotCount - (unlimited ? (_ownedSyringes.Count + 1) : (_unlockedSlotCount + 1));

		if (neededBufferSlots <= 0) 
		{
			int extraBufferSlot = 0;
			while(extraBufferSlot + neededBufferSlots <= 0)
			{
				extraBufferSlot += ITEMS_PER_ROW;
			}
			neededBufferSlots += extraBufferSlot;
		} 
		else
		{
			neededBufferSlots = 0;
		}
		
		if (unlimited)
		{
			AddLockSlots(neededBufferSlots);
			// In unlimited mode the whole buffer is added and then unlocked at once.
			UnlockSlots(neededBufferSlots, true, SyncBehaviour.AutoSync);
		}
		else
		{
			AddLockSlots(neededBufferSlots);
			UnlockSlots(1, true, SyncBehaviour.AutoSync);
		}
		
	}

	private static void UnlockSlots(int count = 1, bool allowBroadcast = true, SyncBehaviour syncBehaviour = SyncBehaviour.NoSync)
	{
		_unlockedSlotCount += count;
		// The locked count drops only while it is positive.
		if (_lockedSlotCount > 0) _lockedSlotCount -= count;

		// The unlocked count is saved with each change, so a later load restores it.
		GameSaveManager.SetInt(GAMESAVE_NUM_UNLOCKED_SLOTS, _unlockedSlotCount, true, syncBehaviour);

		if (OnAddUnlockedSlots != null && allowBroadcast) OnAddUnlockedSlots(count);

	}

	public static void AddLockSlots(int count = 1)
	{
		_lockedSlotCount += count;
		if (OnAddLockedSlots != null) OnAddLockedSlots(count);
	}

	public static void AddOverflowSyringe()
	{
		if (overflowSyringe == null) return;
		AddSyringe(overflowSyringe);
	}

	/// <summary>
	/// An equal owned syringe takes precedence: its charge is increased and nothing else happens.
	/// Otherwise a syringe is accepted only while fewer than 99 are owned; past that it is neither
	/// added nor queued.
	/// </summary>
	public static void AddSyringe(Syringe syringe, bool freeSlot = false, bool askForRoomIfFull = true)
	{
		if (UpdateSameSyringe(syringe)) return;

		if (_ownedSyringes.Count < MAX_SYRINGE)
		{
			// A free gift or unlimited mode first unlocks a slot, so the room check below can
			// pass.
			if (freeSlot || ShopManager.isUnlimited)
			{
				UnlockLockSlot();
			}
			if (_ownedSyringes.Count < _unlockedSlotCount)
			{
				// The new syringe's id is its index in the owned list at insertion time.
				syringe.id = _ownedSyringes.Count;
				GameSaveManager.AddIntDictionary(GAMESAVE_OWNED_SYRINGES, syringe.mutationID, syringe.charge, true, SyncBehaviour.MannualSync);

				_ownedSyringes.Add(syringe);

				// A syringe taken from the overflow queue leaves it here, so AddOverflowSyringe
				// advances the queue.
				if (_overflowSyringes.Contains(syringe)) _overflowSyringes.Remove(syringe);
				if (OnAddSyringe != null) OnAddSyringe(syringe);
			}
			else
			{
				AddToOverflowSyringe(syringe);
				if (askForRoomIfFull) AskToMakeRoomForSyringe();
			}
		}
	}

	private static void AddToOverflowSyringe(Syringe syringe)
	{
		if (_overflowSyringes.Contains(syringe)) return;
		_overflowSyringes.Add(syringe);
	}

	/// <summary>
	/// Merges charges into the owned copy, saves it, notifies listeners and drops that copy from
	/// the overflow queue; returns true when a merge happened.
	/// </summary>
	private static bool UpdateSameSyringe(Syringe syringe)
	{
		Syringe foundSyringe = GetSimilarSyringe(syringe);
		if (foundSyringe != null)
		{
			foundSyringe.charge += syringe.charge;
			UpdateSyringe(foundSyringe);

			if (_overflowSyringes.Contains(foundSyringe)) _overflowSyringes.Remove(foundSyringe);
			return true;
		}
		return false;
	}

	private static void UpdateSyringe(Syringe syringe)
	{
		// Writes the mutation ID and charge again, replacing the saved charge for that mutation.
		GameSaveManager.AddIntDictionary(GAMESAVE_OWNED_SYRINGES, syringe.mutationID, syringe.charge, true, SyncBehaviour.MannualSync);
		if (OnUpdateSyringe != null) OnUpdateSyringe(syringe);
	}

	public static void AskToMakeRoomForSyringe()
	{
		if (overflowSyringe == null) return;
		// The first callback opens the syringe screen so the player can free a slot; the second
		// discards the head of the queue and asks about the next, repeating until the queue is
		// empty.
		UIMessageBox.DoMessageBox("New Syringe", string.Format("Make room for {0}?", overflowSyringe.name), () => UISyringe.Toggle(), NextOverflowSyringe);
	}

	public static void NextOverflowSyringe()
	{
		RemoveFirstOverflowSyringe();
		AskToMakeRoomForSyringe();
	}

	public static void RemoveFirstOverflowSyringe()
	{ 
		if (_overflowSyringes.Count > 0)
		{
			_overflowSyringes.Remove(_overflowSyringes[0]); 
		}
	}
	
	/// <summary>
	/// Matching relies on Syringe.Equals, so what counts as "similar" is defined there.
	/// </summary>
	public static Syringe GetSimilarSyringe(Syringe syringe)
    {
        foreach (Syringe s in _ownedSyringes)
        {
            if (syringe.Equals(s))
            {
                return s;
            }
        }
        return null;
    }
    
    public static bool OwnedSyringe(Syringe syringe)
    {
		return (GetSimilarSyringe(syringe) != null);
	}

	/// <summary>
	/// Acts on the last pressed slot's syringe; an unlimited charge (999 or more) is never reduced,
	/// and reaching 0 removes the syringe.
	/// </summary>
	public static void ConsumeSyringe()
	{
		if (SyringeItemSlot.lastSelected == null) return;
		Syringe s = SyringeItemSlot.lastSelected.syringe;
		if (s.charge >= 999) return;
		s.charge--;
		if (s.charge <= 0)
		{
			RemoveSyringe();
		}
		else
		{
			if (s == null) return;
			UpdateSyringe(s);
		}
	}

	/// <summary>
	/// Needs SyringeItemSlot.lastSelected set. Removes that syringe from the save and from the
	/// owned list, logging when either is missing, then raises OnEmptySyringeSlot with that slot.
	/// </summary>
	public static void RemoveSyringe()
	{
		Syringe s = SyringeItemSlot.lastSelected.syringe;
		if (_persistentOwnedSyringes.ContainsKey(s.mutationID))
		{
			GameSaveManager.RemoveIntDictionary(GAMESAVE_OWNED_SYRINGES, s.mutationID, true, SyncBehaviour.MannualSync);
		}
		else
		{
			Debug.Log(string.Format("SyringeManager.RemoveSyringe - Syringe {0} was not found on the _persistentOwnedSyringe Dictionary!", s));
		}

		if (_ownedSyringes.Contains(s))
		{
			_ownedSyringes.Remove(s);
		}
		else
		{
			Debug.Log(string.Format("SyringeManager.RemoveSyringe - Syringe {0} was not found on the _ownedSyringes List!", s));
		}
		if (OnEmptySyringeSlot != null) OnEmptySyringeSlot(SyringeItemSlot.lastSelected);
	}


	public static void GainRandomSyringeByTypeAndRarity(MutationType mutationType, Rarity rarity, int charge = 1, bool isFree = true, bool fromSkinner = true)
	{
		List<MutationItem> mis = MutationDatabase.GetMutationsByTypeWithRarity(mutationType, rarity);
		// Random.Range with int bounds excludes the upper bound, so every index in the list can be
		// picked.
		MutationItem mi = mis[UnityEngine.Random.Range(0, mis.Count)];
		if (mi == null) return;
		Syringe syringe = new Syringe(mi, 1f, charge);
		AddSyringe(syringe, isFree);
		// The skinner event fires whether the syringe went to a slot, merged, or was queued as
		// overflow.
		if (OnAddSkinnerSyringe != null && fromSkinner) OnAddSkinnerSyringe(syringe);
	}

	public static void GainRandomLimbSyringe(int charge = 1, bool isFree = true, bool fromSkinner = true)
	{
		MutationItem mi = GetRandomMutationByType(MutationType.Limb);
		Syringe syringe = new Syringe(mi, 1f, charge);
		AddSyringe(syringe, isFree);
		if (OnAddSkinnerSyringe != null && fromSkinner) OnAddSkinnerSyringe(syringe);
	}

	public static void GainRandomSyringeByRarity(Rarity rarity, int charge = 1, bool isFree = true, bool fromSkinner = true)
	{
		Syringe syringe = GetRandomSyringeByRarity(rarity, charge);
		AddSyringe(syringe, isFree);
		if (OnAddSkinnerSyringe != null && fromSkinner) OnAddSkinnerSyringe(syringe);
	}

	public static Syringe GetRandomSyringeByRarity(Rarity rarity, int charge)
	{
		List<MutationItem> mis = MutationDatabase.GetAllMutationByRarity(rarity);
		// Drops the first entry with the basic ID; the break is needed because removing from a
		// list during foreach makes the enumerator throw on its next step.
		foreach(MutationItem item in mis)
		{
			if (item.id != basicMutationID) continue; //Remove the basic mutation from the possible list
			mis.Remove(item);
			break;
		}
		MutationItem mtn = mis[UnityEngine.Random.Range(0, mis.Count)];
		return new Syringe(mtn, 1f, charge);
	}

    public static Syringe GetRandomSyringeByType(MutationType mutationType, int charge = 1)
    {
        MutationItem mtn = GetRandomMutationByType(mutationType);
        return new Syringe(mtn, 1f, charge);
    }

    private static MutationItem GetRandomMutationByType(MutationType mutationType)
    {
        List<MutationItem> mutationsByType = MutationDatabase.GetMutationsFromType(mutationType);
		foreach(MutationItem item in mutationsByType)
		{
			if (item.id != basicMutationID) continue; //Remove the basic mutation from the possible list
			mutationsByType.Remove(item);
			break;
		}
        return mutationsByType[UnityEngine.Random.Range(0, mutationsByType.Count)];
    }

	/// <summary>
	/// Returns 0 when no owned syringe equals the argument.
	/// </summary>
	public static int GetSyringeChargeFromInventory(Syringe syringe)
	{
		//Check OwnedSyringe
		foreach (Syringe s in _ownedSyringes)
		{
			if (s.Equals(syringe))
			{
				return s.charge;
			}
		}
		return 0;
	}

	/// <summary>
	/// Base buy price per mutation type; unknown types are priced like Head.
	/// </summary>
	public static float MutationTypeToBuyValue(MutationType mutationType)
    {
        switch(mutationType)
        {
		case MutationType.Head: return 25f;
		case MutationType.Leg: return 150f;
		case MutationType.Wing: return 250f;
		case MutationType.Limb: return 150f;
		default: return 25f;
        }
    }

	/// <summary>
	/// Price step per mutation type, with the same fallback to Head.
	/// </summary>
	public static float MutationTypeToIncrementBuyValue(MutationType mutationType)
	{
		switch(mutationType)
		{
		case MutationType.Head: return 25f;
		case MutationType.Leg: return 50f;
		case MutationType.Wing: return 50f;
		case MutationType.Limb: return 50f;
		default: return 25f;
		}
	}

	/// <summary>
	/// Sell value per mutation type; unknown types fall back to 1.
	/// </summary>
	public static float MutationTypeToSellValue(MutationType mutationType)
    {
        switch(mutationType)
        {
		case MutationType.Head: return 1f;
		case MutationType.Leg: return 2f;
		case MutationType.Wing: return 5f;
		case MutationType.Limb: return 40f;
		default: return 1f;
        }
    }

	/// <summary>
	/// Sell value per rarity; unknown rarities fall back to 1.
	/// </summary>
	public static float RarityToSellValue(Rarity rarity)
	{
		switch(rarity)
		{
		case Rarity.Common: return 1f;
		case Rarity.Uncommon: return 2f;
		case Rarity.Rare: return 20f;
		default: return 1f;
		}
	}

	/// <summary>
	/// Unknown rarities share the Common border colour.
	/// </summary>
	public static Color RarityToColor(Rarity rarity)
	{
		switch(rarity)
		{
		case Rarity.Rare: return new Color(0.9f, 0.6f, 1f);
		case Rarity.Uncommon: return new Color(1f, 0.8f, 0.2f);
		case Rarity.Common: default: return new Color(0.95686275f, 0.95686275f, 0.95686275f);
		}
	}

	/// <summary>
	/// Fill colour for a slot; species not listed get white.
	/// </summary>
	public static Color SpeciesToColor(MutationSpecies ms)
	{
		switch(ms)
		{
		case MutationSpecies.Animal: return new Color(1f, 0.6f, 0.6f);
		case MutationSpecies.Chicken: return new Color(1f, 0.95f, 0.85f);
		case MutationSpecies.Devil: return new Color(0.8f, 0.7f, 0.7f);
		case MutationSpecies.Human: return new Color(0.95294117647058823529411764705882f, 0.7294118f, 0.68627450980392156862745098039216f);
		case MutationSpecies.Insect: return new Color(0f, 0.22745098f, 0.08235294f);
		case MutationSpecies.Mech: return new Color(0.2f, 0.2f, 0.2f);
		case MutationSpecies.Mythical: return new Color(0.9f, 0.8f, 0.9f);
		default: return Color.white;
		}
	}

	private static SyringeManager _instance;
	/// <summary>
	/// Finds the scene component on first access and caches it; it stays null when none is in the
	/// scene.
	/// </summary>
	public static SyringeManager instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<SyringeManager>();
			return _instance;
		}
	}
}
