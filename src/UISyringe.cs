/*
 * Drives the syringe inventory panel, a scrolling grid of slots that are locked, free (unlocked)
 * or holding a syringe. The slot lists change only through SyringeManager events subscribed in
 * OnEnable and removed in OnDisable. Locked slots are created from the prefab, and _slots keeps
 * every slot created. Toggle opens or closes the panel in a given mode, stopping the time scale
 * and pausing the pet while open. Action runs the confirm step for the current mode. DoHide will
 * not close while an overflow syringe exists and instead asks the player to throw it away.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UISyringe : UIStorage
{
	[SerializeField] GameObject _syringePanelGO;
	[SerializeField] UIScrollView _scrollView;
	[SerializeField] GameObject _prefabSyringeSlotGO;
	[SerializeField] UILabel _desc;
	[SerializeField] UISprite _backButtonBG;
	[SerializeField] GameObject _backButtonGO;
	[SerializeField] UICenterOnChild _centerOnChild;

	/// <summary>
	/// Static so the static Toggle, Action and DoHide can read it; it is written only through
	/// ChangeState.
	/// </summary>
	private static SyringeMode _mode;
	private Transform _myTF;
	private static bool _allowExit = true;

	//Ito yung mga slots na nanglaman ng mga Syringes.
	List<SyringeItemSlot> _slots = new List<SyringeItemSlot>();
	//Habang wala pang laman ang isang slot, lalabas ang status nya na Unlocked.
	List<SyringeItemSlot> _unlockedSlots = new List<SyringeItemSlot>();
	/// <summary>
	/// Placing a syringe in a slot takes that slot out of both this list and _unlockedSlots.
	/// </summary>
	List<SyringeItemSlot> _lockedSlots = new List<SyringeItemSlot>();

	private static UISyringe _instance;

	public static bool isShown { get; private set; }
	/// <summary>
	/// Counts every created slot, whether filled, free or locked.
	/// </summary>
	public static int slotCount { get { return instance._slots.Count; } }

	private void Awake()
	{
		_instance = this;
	}

	void OnEnable()
	{
		SyringeManager.OnSetSyringes += AddItems;
		SyringeManager.OnAddSyringe += AddItem;
		SyringeManager.OnAddUnlockedSlots += AddUnlockedSlots;
		SyringeManager.OnAddLockedSlots += AddLockedSlots;
		SyringeManager.OnEmptySyringeSlot += SetToEmptySyringe;
		SyringeManager.OnUnlimitedSlots += UnlimitedSlots;
		SyringeManager.OnUpdateSyringe += UpdateSyringeSlot;
		ResetGrid();
	}

	private void UnlimitedSlots()
	{
		// Unlocks as many slots as are currently locked. AddUnlockedSlots also removes each one
		// from _lockedSlots.
		AddUnlockedSlots(_lockedSlots.Count);
		_lockedSlots.Clear();
	}

	void AddItems(List<Syringe> syringes)
	{
		if (syringes == null || syringes.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < syringes.Count; i++)
		{
			AddItem(syringes[i]);
		}
	}

	void AddItem(Syringe syringe)
	{
		// Prefers a free slot. When none is left, it takes a locked one, which GetLockedSlot
		// creates if needed, so every syringe gets a slot.
		SyringeItemSlot itemSlot = GetUnlockedSlot();
		if (itemSlot == null)
		{
			itemSlot = GetLockedSlot();
			_lockedSlots.Remove(itemSlot);
		}

		// When no unlocked slot is available, itemSlot is a former locked slot at this point.
		itemSlot.InitSlot(syringe);
		// The slot now holds a syringe and must not be offered as free again.
		_unlockedSlots.Remove(itemSlot);
		ResetGrid();
	}

	void AddUnlockedSlots(int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			// GetLockedSlot creates a locked slot when none exists, so count may be larger than
			// the number of locked slots.
			SyringeItemSlot itemSlot = GetLockedSlot();
			itemSlot.UnlockSlot();
			_lockedSlots.Remove(itemSlot);
			_unlockedSlots.Add(itemSlot);
		}
		ResetGrid();
	}

	void UpdateSyringeSlot(Syringe syringe)
	{
		foreach (SyringeItemSlot slot in _slots)
		{
			if (slot.syringe == null)
				continue;

			// Matches by reference and stops at the first slot holding this syringe.
			if (slot.syringe == syringe)
			{
				slot.UpdateChargeCounter();
				break;
			}
		}
	}

	void SetToEmptySyringe(SyringeItemSlot emptySlot)
	{
		emptySlot.InitSlot(null, false);
		// The emptied slot goes back into the free list and is offered for the next syringe.
		_unlockedSlots.Add(emptySlot);
		ResetGrid();
	}

	void AddLockedSlots(int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			// NGUITools.AddChild instantiates the prefab under the grid, so the grid lays the new
			// slot out with the others.
			SyringeItemSlot newSlot = NGUITools.AddChild(_itemGrid.gameObject, _prefabSyringeSlotGO).GetComponent<SyringeItemSlot>();
			newSlot.InitSlot(null, true);
			AddSlot(newSlot);
			_lockedSlots.Add(newSlot);
		}
		ResetGrid();
	}

	void AddSlot(SyringeItemSlot slot)
	{
		// The suffix is the current count padded to two digits. For example, the fourth slot
		// created gets "SyringeSlot_Z_03".
		slot.name = "SyringeSlot_Z_" + _slots.Count.ToString("D2");
		_slots.Add(slot);
	}

	SyringeItemSlot GetUnlockedSlot()
	{
		// With the unlimited purchase, one more slot is unlocked whenever one or none is free.
		// Without it, an empty free list returns null. In every other case index 0 exists.
		if (_unlockedSlots.Count <= 1 && ShopManager.isUnlimited)
		{
			AddUnlockedSlots();
		}
		else if (_unlockedSlots.Count <= 0)
		{
			Debug.Log("UISyringe.GetUnlockedSlot No available slot!");
			return null;
		}

		return _unlockedSlots[0];
	}

	SyringeItemSlot GetLockedSlot()
	{
		// Creates a locked slot on demand, so index 0 exists on return.
		if (_lockedSlots.Count <= 0)
		{
			AddLockedSlots();
		}
		return _lockedSlots[0];
	}

	void ToggleBackButton(bool enable = true)
	{
		// In Use mode the back button stays hidden, whatever the caller passes.
		if (_mode == SyringeMode.Use)
		{
			enable = false;
		}
		_backButtonGO.SetActive(enable);
	}

	public static void ChangeState(SyringeMode m)
	{
		_mode = m;
	}

	private void ResetGrid()
	{
		// Sets the flag and also repositions at once, so added or changed slots are laid out in
		// the same frame.
		_itemGrid.repositionNow = true;
		_itemGrid.Reposition();
	}

	private IEnumerator CenterOnChildCoroutine()
	{
		// The child list is taken before waiting one frame. Centering then targets the second
		// child, and a grid with fewer than two children is left as it is.
		List<Transform> children = _itemGrid.GetChildList();
		yield return null;

		if (children.Count <= 1 || children == null)
		{
			yield break;
		}

		if (_centerOnChild == null)
		{
			_centerOnChild = _itemGrid.GetComponent<UICenterOnChild>();
		}

		if (_centerOnChild != null)
		{
			_centerOnChild.CenterOn(children[1]);
		}
	}

	public static void Action()
	{
		// Close only hides. Menu also hides the main menu and switches to the game state before
		// hiding. Use confirms the chosen syringe and hides. Fuse does nothing.
		switch (_mode)
		{
			case SyringeMode.Close:
				Toggle(_mode);
				break;
			case SyringeMode.Menu:
				UIMenu.DoHide();
				SyringeSystem.instance.ChoosedSyringe();
				StateManager.Set(State.Game);
				DoHide();
				break;
			case SyringeMode.Use:
				SyringeSystem.instance.ChoosedSyringe();
				DoHide();
				break;
			case SyringeMode.Fuse:
				// Currently unsupported.
				break;
			default:
				break;
		}
	}

	public void OnBackButtonClick()
	{
		DoHide();
	}

	private static void DoHide()
	{	
		// While an overflow syringe exists, the panel stays open. Confirming the box removes the
		// first one and calls DoHide again, so each overflow syringe is asked about in turn.
		if (SyringeManager.overflowSyringe != null)
		{
			UIMessageBox.DoMessageBox("New Syringe",
			                          string.Format("Throw {0} Syringe?", SyringeManager.overflowSyringe.name),
			                          ThrowSyringe);
			return;
		}

		MyPet.ai.TogglePausePet(false);
		instance._syringePanelGO.SetActive(false);
		// The panel object is deactivated above, and the root is also moved off screen.
		instance._myTF.localPosition = new Vector3(-1000, -1000, 0);
		if (SyringeItemSlot.lastSelected != null)
		{
			SyringeItemSlot.lastSelected.ToggleSubButtons(false);
		}
		instance.SetCurrentShownUI(false);
		isShown = false;

		// Disable Pause
		TimeManager.NormalTimeScale();
	}

	private static void ThrowSyringe()
	{
		SyringeManager.RemoveFirstOverflowSyringe();
		DoHide();
	}

	public void UpdateDescription(string description)
	{
		_desc.text = description;
	}

	public override void Hide()
	{
		DoHide();
	}

	public static void Toggle(SyringeMode m = SyringeMode.Menu)
	{
		// The menu cannot open during a critical process, except from the game menu (MainMenu).
		// Other modes still can.
		if (m == SyringeMode.Menu && GameManager.isCriticalProcess && !StateManager.Compare(State.MainMenu))
		{
			return;
		}

		MyPet.petMovement.ToggleMove(false);

		instance.SetCurrentShownUI();

		if (instance._myTF == null)
		{
			instance._myTF = instance.transform;
		}

		// The mode has to be stored before ToggleBackButton runs, because that method reads _mode.
		ChangeState(m);

		if (m == SyringeMode.Close)
		{
			DoHide();
		}
		else
		{
			instance._syringePanelGO.SetActive(true);
			TimeManager.StopTimeScale();
			// The coroutine takes the child list now and centers one frame later, after ResetGrid
			// below has laid the grid out.
			instance.StartCoroutine(instance.CenterOnChildCoroutine());
			MyPet.ai.TogglePausePet();
			instance.ToggleBackButton(m != SyringeMode.Use);
			instance.ResetGrid();

			instance._myTF.localPosition = Vector3.zero;
			isShown = true;
		}
	}

	void OnDisable()
	{
		SyringeManager.OnSetSyringes -= AddItems;
		SyringeManager.OnAddSyringe -= AddItem;
		SyringeManager.OnAddUnlockedSlots -= AddUnlockedSlots;
		SyringeManager.OnAddLockedSlots -= AddLockedSlots;
		SyringeManager.OnEmptySyringeSlot -= SetToEmptySyringe;
		SyringeManager.OnUnlimitedSlots -= UnlimitedSlots;
		SyringeManager.OnUpdateSyringe -= UpdateSyringeSlot;
	}

	/// <summary>
	/// Found in the scene and cached if Awake has not set it yet.
	/// </summary>
	static UISyringe instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<UISyringe>();
			}
			return _instance;
		}
	}
}
