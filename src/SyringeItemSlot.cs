/*
 * Drives one inventory cell in the syringe grid: InitSlot fills it as a taken, empty or locked
 * slot, and the slot's buttons route taps to buying, unlocking, using or selling. A taken slot
 * shows rarity scale and border colour, a species-coloured fill, a charge counter and static
 * copies of the mutation's body-part prefab on the UI layer. The static lastSelected field links
 * slots so that only one slot's sub-buttons stay open. SyringeManager.ConsumeSyringe and
 * RemoveSyringe act on lastSelected, so Pressed must run before a sell or use action reaches the
 * manager.
 */
using P31RestKit;
using UnityEngine;

public class SyringeItemSlot : MonoBehaviour, IStorageItem
{
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private GameObject _iconGO;
	[SerializeField] UISprite _lockSprite;
	[SerializeField] private GameObject _chargeCounterGO;
	[SerializeField] private GameObject _infinityGO;
	[SerializeField] private UILabel _chargeCountLabel;
	[SerializeField] private UISprite _borderSprite;
	[SerializeField] private GameObject _poopIconGO;
	[SerializeField] private SpriteRenderer _fillSprite;
	[SerializeField] private GameObject _newIconGO;

	[SerializeField] private GameObject _head1HolderGO;
	[SerializeField] private GameObject _head2HolderGO;
	[SerializeField] private GameObject _wing1HolderGO;
	[SerializeField] private GameObject _wing2HolderGO;
	[SerializeField] private GameObject _leg1HolderGO;
	[SerializeField] private GameObject _leg2HolderGO;
	[SerializeField] private GameObject _limbHolderGO;
    
	[SerializeField] private GameObject _primaryButtonGO;
	[SerializeField] private GameObject _button1GO; 
	[SerializeField] private UILabel _button1Value;
	[SerializeField] private GameObject _button2GO;
	[SerializeField] private UILabel _button2TextLabel;
	[SerializeField] private UILabel _button2Value;

	private MutationItem _mutation;
	private bool _hasInit;

	public Syringe syringe { get; private set; }
	public SlotState slotState { get; private set; }

	public GameObject go { get { return gameObject; } }

	public bool hasSyringe { get { return syringe != null; } }

	/// <summary>
	/// Locked state is read back from the lock sprite's active flag rather than from slotState, and
	/// each read writes a log line.
	/// </summary>
	public bool isLocked { get { Debug.Log(name + " isLocked " + _lockSprite.gameObject.activeSelf); return _lockSprite.gameObject.activeSelf; } }

	public static SyringeItemSlot lastSelected { get; private set; }

	/// <summary>
	/// Same test as hasSyringe; UseSyringe checks it before forwarding the choice.
	/// </summary>
	private bool _isAvailable { get { return syringe != null; } }

	private void OnEnable()
	{
		if (_hasInit) return;
		_hasInit = true;
	}

	/// <summary>
	/// Called with no arguments it yields an empty slot (UnlockSlot relies on this); a null item
	/// with isLocked true yields a locked slot; any non-null item wins over isLocked.
	/// </summary>
	public void InitSlot(Syringe item = null, bool isLocked = false)
	{
		syringe = item;
		_newIconGO.SetActive(false);
		// Earlier body-part icons are cleared before new ones are attached, so refilling a slot
		// does not stack prefabs in the holders.
		DestroyChild(_head1HolderGO.transform);
		DestroyChild(_head2HolderGO.transform);
		DestroyChild(_wing1HolderGO.transform);
		DestroyChild(_wing2HolderGO.transform);
		DestroyChild(_leg1HolderGO.transform);
		DestroyChild(_leg2HolderGO.transform);
		DestroyChild(_limbHolderGO.transform);

		if (syringe != null) 
		{
			_nameLabel.text = item.name;
			slotState = SlotState.Taken;
			_poopIconGO.SetActive(false);
			_lockSprite.gameObject.SetActive(false);

			// Rarity picks the letter written into the object name and the icon scale, e.g. Rare
			// gives "A" and 4x; a rarity not listed keeps "C" and the previous scale.
			string strID = "C";
			switch (syringe.rarity)
			{
				case Rarity.Rare:
					strID = "A";
					_iconGO.transform.localScale = Vector3.one * 4f;
					break;
				case Rarity.Uncommon:
					strID = "B";
					_iconGO.transform.localScale = Vector3.one * 3f;
					break;
				case Rarity.Common:
					strID = "C";
					_iconGO.transform.localScale = Vector3.one * 2.5f;
					break;
			}
			// The name must have at least three "_"-separated parts; the third part is kept as the
			// slot's own ID while the second is rewritten, e.g. "SyringeSlot_C_7" becomes
			// "SyringeSlot_A_7" for a rare syringe.
			string currentID = name.GetStringArrayBy("_")[2];
			name = string.Format("SyringeSlot_{0}_{1}", strID, currentID);
			ToggleMutationType(syringe.mutationType, MutationDatabase.GetPrefabPathByID(syringe.mutationID));
			_fillSprite.color = SyringeManager.SpeciesToColor(syringe.mutationSpecies);
			_borderSprite.color = SyringeManager.RarityToColor(syringe.rarity);
			ToggleChargeCounter();
			// A charge of 999 or more is treated as unlimited and shows the infinity icon instead
			// of a count.
			if (syringe.charge >= 999) 
			{
				_chargeCountLabel.gameObject.SetActive(false);
				_infinityGO.SetActive(true);
			}
			else
			{
				_chargeCountLabel.gameObject.SetActive(true);
				_infinityGO.SetActive(false);
				_chargeCountLabel.text = "x" + syringe.charge.ToString();
			}
		} 
		else if (syringe == null && !isLocked) 
		{ 
			string currentID = name.GetStringArrayBy("_")[2];
			name = "SyringeSlot_Y_" + currentID;
			slotState = SlotState.Empty;
			_nameLabel.text = "EMPTY";
			_borderSprite.color = new Color(0.62352943f, 0.62352943f, 0.62352943f);
			_poopIconGO.SetActive(false);
			_lockSprite.gameObject.SetActive(false);
			ToggleChargeCounter(false);
			_iconGO.SetActive(false);
			HideMutationIcons();
		}
		else 
		{
			slotState = SlotState.Locked;
			_nameLabel.text = "UNLOCK";
			_borderSprite.color = new Color(0.62352943f, 0.62352943f, 0.62352943f);
			_lockSprite.gameObject.SetActive(true);
			ToggleChargeCounter(false);
			_iconGO.SetActive(false);
			HideMutationIcons();
		}
	}

	/// <summary>
	/// Head, wing and leg mutations fill a pair of holders with two copies of the prefab; limb uses
	/// one holder; any other type shows the icon with no parts.
	/// </summary>
	private void ToggleMutationType(MutationType mt, string prefabPath)
    {
        HideMutationIcons();
        _iconGO.SetActive(true);
        switch (mt)
        {
            case MutationType.Head:
                _head1HolderGO.SetActive(true);
                _head2HolderGO.SetActive(true);
                LoadAndAttachBodyPart(prefabPath, _head1HolderGO.transform);
                LoadAndAttachBodyPart(prefabPath, _head2HolderGO.transform);
                break;
            case MutationType.Wing:
                _wing1HolderGO.SetActive(true);
                _wing2HolderGO.SetActive(true);
                LoadAndAttachBodyPart(prefabPath, _wing1HolderGO.transform);
                LoadAndAttachBodyPart(prefabPath, _wing2HolderGO.transform);
                break;
            case MutationType.Leg:
                _leg1HolderGO.SetActive(true);
                _leg2HolderGO.SetActive(true);
                LoadAndAttachBodyPart(prefabPath, _leg1HolderGO.transform);
                LoadAndAttachBodyPart(prefabPath, _leg2HolderGO.transform);
                break;
            case MutationType.Limb:
                _limbHolderGO.SetActive(true);
                LoadAndAttachBodyPart(prefabPath, _limbHolderGO.transform);
                break;
        }
    }

	/// <summary>
	/// Only the first child is removed, and Unity's Destroy takes effect at the end of the frame,
	/// so a part attached in the same frame sits beside the old one until then.
	/// </summary>
	private void DestroyChild(Transform parent)
    {
        if (parent.childCount > 0)
        {
            Transform child = parent.GetChild(0);
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }

	/// <summary>
	/// The animation components are stripped so the copy stays still as an icon; the whole
	/// hierarchy is moved to the "UI" layer so the UI camera renders it.
	/// </summary>
	private void LoadAndAttachBodyPart(string prefabPath, Transform parent)
    {
        GameObject go = Instantiate(Resources.Load(prefabPath)) as GameObject;
        MutationAnimController mac = go.GetComponent<MutationAnimController>();
        if (mac != null)
        {
            Destroy(mac);
        }
        Animation anim = go.GetComponent<Animation>();
        if (anim != null)
        {
            Destroy(anim);
        }

        if (go != null)
        {
            // Local position, scale and rotation are reset after parenting so the part sits at the
            // holder's origin at the holder's scale.
            Transform t = go.transform; t.parent = parent;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            t.localEulerAngles = Vector3.zero;
        }
        Transform[] ts = go.GetComponentsInChildren<Transform>();
        foreach (Transform a in ts)
        {
            a.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }

	private void HideMutationIcons()
    {
        _head1HolderGO.SetActive(false);
        _head2HolderGO.SetActive(false);
        _wing1HolderGO.SetActive(false);
        _wing2HolderGO.SetActive(false);
        _leg1HolderGO.SetActive(false);
        _leg2HolderGO.SetActive(false);
        _limbHolderGO.SetActive(false);
    }

    /// <summary>
    /// The counter object is optional and is skipped when not assigned.
    /// </summary>
    private void ToggleChargeCounter(bool show = true)
    {
        if (_chargeCounterGO != null)
        {
            _chargeCounterGO.SetActive(show);
        }
    }

	public void UpdateChargeCounter()
	{
		// Uses the same 999 threshold as InitSlot, but shows "x*" in the label instead of
		// switching to the infinity icon.
		_chargeCountLabel.text = string.Format("x{0}", syringe.charge >= 999 ? "*" : syringe.charge.ToString());
	}

    /// <summary>
    /// Closing the sub-buttons of the previously selected slot first keeps at most one taken slot's
    /// buttons open; lastSelected is then set for every state, including empty and locked.
    /// </summary>
    public void Pressed()
    {
        if (lastSelected != null && lastSelected != this && lastSelected.slotState == SlotState.Taken)
            lastSelected.ToggleSubButtons(false);
        lastSelected = this;

        switch (slotState)
        {
            case SlotState.Taken: ToggleSubButtons(); break;
            case SlotState.Empty: UIMessageBox.DoMessageBox("Buy Syringe", "Buy some more Syringe?", ShopManager.CenterOnSyringeShop); break;
            // Any state other than Taken or Empty, i.e. Locked, offers an unlock for 200 coins.
            default: UIMessageBox.ConfirmPurchaseMessageBox("Unlock", new Cost(CurrencyType.Coin, 200f), ShopManager.BuyLockSyringeSlot); break;
        }
    }

	public void ToggleSubButtons(bool show = true)
	{
		// Unity's overloaded equality makes this true once the slot's object is destroyed, which
		// can happen while lastSelected still points at it.
		if (this == null) return;
		_primaryButtonGO.SetActive(show);
		if (syringe == null) return;

		bool hasOverflow = SyringeManager.overflowSyringe != null;
		// While an overflow syringe is waiting, the primary button is hidden so the only choice is
		// to sell and make room.
		_primaryButtonGO.SetActive(show && !hasOverflow);

		_button1GO.SetActive(false);
		// Sell is offered for a finite charge of at least 1, or always while an overflow is
		// pending, even for an unlimited syringe.
		if (syringe.charge >= 1 && syringe.charge < 999 || hasOverflow)
		{
			// With an overflow pending, the sell button takes the primary button's y position;
			// otherwise it sits at a fixed -70.4.
			float yPos = hasOverflow ? _primaryButtonGO.transform.localPosition.y : -70.4f;
			_button2GO.transform.localPosition = new Vector3(0f, yPos, 0f);
			_button2GO.SetActive(show);
			_button2TextLabel.text = string.Format("SELL X {0}", syringe.charge);
			_button2Value.text = syringe.sellValue.value.ToString();
		}
		else
		{
			_button2GO.SetActive(false);
		}
	}

	/// <summary>
	/// Both mutation limits are checked before anything is chosen, and the sub-buttons close only
	/// when the syringe is actually used.
	/// </summary>
	public void UseSyringePressed()
	{ 
		if (!MutationManager.mutatable)
		{
			UIMessageBox.SimpleMessageBox("Pet has reached maximum mutation!\nEvolve your pet to add more mutations.", "Warning");
			return;
		}
		if (MutationManager.hasReachedMaxMutationSeed)
		{
			UIMessageBox.SimpleMessageBox(string.Format("Currently you are only allowed {0} pending mutation{1}", MutationManager.currentMaxMutationSeed, MutationManager.currentMaxMutationSeed > 1 ? "s" : string.Empty), "Warning");
			return;
		}

		UseSyrine();
		ToggleSubButtons(false);
	}

	/// <summary>
	/// Selection is handed to SyringeMechanic first, then the syringe UI switches to menu mode and
	/// runs its action.
	/// </summary>
	private void UseSyrine()
	{
		HighlightSelectedSyringe(this);
		UISyringe.ChangeState(SyringeMode.Menu);
		UISyringe.Action();
	}

	/// <summary>
	/// The sub-buttons close at once; the sale itself waits for the confirm callback.
	/// </summary>
	public void SellSyringeSingePressed()
	{
		UIMessageBox.ConfirmPurchaseMessageBox("Sell", syringe.sellSingleValue, ConfirmSellSingleSyringe);
		ToggleSubButtons(false); 
	}

	private void ConfirmSellSingleSyringe()
	{
		// Pays one charge's value, then ConsumeSyringe takes one charge from lastSelected,
		// removing the syringe when the charge reaches 0.
		MoneyManager.AddCoins((int)syringe.sellSingleValue.value, false);
		SyringeManager.ConsumeSyringe();
	}

	public void SellAllSyringePressed()
	{
		UIMessageBox.ConfirmPurchaseMessageBox("Sell", syringe.sellValue, ConfirmSellAllSyringe); 
		ToggleSubButtons(false); 
	}

	/// <summary>
	/// Removing the syringe first frees its slot, so the overflow syringe added next can take that
	/// slot instead of being queued again.
	/// </summary>
	private void ConfirmSellAllSyringe()
	{
		MoneyManager.AddCoins((int)syringe.sellValue.value, false);
		SyringeManager.RemoveSyringe();
		SyringeManager.AddOverflowSyringe();
	}

    /// <summary>
    /// Static entry point that makes the given slot's syringe the one SyringeMechanic works with.
    /// </summary>
    public static void HighlightSelectedSyringe(SyringeItemSlot slot)
	{
		slot.ChooseSyringe();
	}

	private void ChooseSyringe()
	{
		SyringeMechanic.instance.SetSyringe(syringe);
	}

	/// <summary>
	/// Turns a locked slot into an empty one on screen.
	/// </summary>
	public void UnlockSlot()
	{
		InitSlot();
	}

	public void UseSyringe()
	{
		// Empty slots are ignored.
		if (!_isAvailable) return;
		SyringeSystem.instance.ChoosedSyringe();
	}
}
