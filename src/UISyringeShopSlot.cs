/*
 * Shows one syringe for sale: its name, the charge per purchase, the amount already owned, a color
 * for its species and a preview of its mutation body part. UpdateSlot fills all of this from a
 * SyringeShopItem. OnEnable repeats it, so a slot shown again reflects the current inventory. The
 * preview loads the part's prefab from Resources into one or two holders chosen by mutation type.
 * Before attaching, it strips the prefab's own animation components and moves every piece to the
 * UI layer.
 */
using UnityEngine;

public class UISyringeShopSlot : UIShopSlot
{
	[SerializeField] GameObject _head1HolderGO;
	[SerializeField] GameObject _head2HolderGO;
	[SerializeField] GameObject _wing1HolderGO;
	[SerializeField] GameObject _wing2HolderGO;
	[SerializeField] GameObject _leg1HolderGO;
	[SerializeField] GameObject _leg2HolderGO;
	[SerializeField] GameObject _limbHolderGO;

	[SerializeField] UILabel _ownedCounterLabel;
	[SerializeField] UILabel _amountLabel;

	[SerializeField] SpriteRenderer _syringeFillSprite;

	public Syringe syringe { get; private set; }

	private void OnEnable()
	{
		if (shopItem != null)
		{
			UpdateSlot(shopItem);
		}
	}

	/// <summary>
	/// A visible lock blocks the purchase. Otherwise the buy check goes straight to ShopManager,
	/// with no confirmation step.
	/// </summary>
	public override void Pressed()
	{
		if (_lockGO != null && _lockGO.activeSelf)
		{
			return;
		}

		ConfirmPressed();
	}

	protected override void ConfirmPressed()
	{
		ShopManager.BuyCheckSyringe(shopItem);
	}

	public override void UpdateSlot(ShopItem shopItem)
	{
		base.UpdateSlot(shopItem);
		
		// The cast means this slot accepts only SyringeShopItem data; any other ShopItem throws
		// here.
		SyringeShopItem syringeShopItem = (SyringeShopItem)shopItem;
		syringe = syringeShopItem.syringe;

		if (_productNameLabel != null)
		{
			_productNameLabel.text = syringe.name;
		}

		ToggleMutationIconType(syringe.mutationType);

		_syringeFillSprite.color = SyringeManager.SpeciesToColor(syringe.mutationSpecies);

		int syringeCount = SyringeManager.GetSyringeChargeFromInventory(syringe);

		// The amount label shows the charge of one purchase, such as x3. The counter shows the
		// inventory value and is hidden when that value is zero.
		_amountLabel.text = "x" + syringe.charge;
		_ownedCounterLabel.text = syringeCount.ToString();
		_ownedCounterLabel.gameObject.SetActive(syringeCount > 0);
	}

	private void ToggleMutationIconType(MutationType mutationType)
	{
		// Reads the syringe property, so UpdateSlot has to set it before calling this method.
		string prefabPath = MutationDatabase.GetPrefabPathByID(syringe.mutationID);

		// Destroy Child.
		DestroyChild(_head1HolderGO.transform);
		DestroyChild(_head2HolderGO.transform);
		DestroyChild(_wing1HolderGO.transform);
		DestroyChild(_wing2HolderGO.transform);
		DestroyChild(_leg1HolderGO.transform);
		DestroyChild(_leg2HolderGO.transform);
		DestroyChild(_limbHolderGO.transform);

		switch (syringe.mutationType)
		{
			// Any type not listed below shows the pair of head holders.
			default:
				_head1HolderGO.SetActive(true);
				_head2HolderGO.SetActive(true);
				_wing1HolderGO.SetActive(false);
				_wing2HolderGO.SetActive(false);
				_leg1HolderGO.SetActive(false);
				_leg2HolderGO.SetActive(false);
				_limbHolderGO.SetActive(false);

				LoadAndAttachBodyPart(prefabPath, _head1HolderGO.transform);
				LoadAndAttachBodyPart(prefabPath, _head2HolderGO.transform);
				break;
			case MutationType.Wing:
				_head1HolderGO.SetActive(false);
				_head2HolderGO.SetActive(false);
				_wing1HolderGO.SetActive(true);
				_wing2HolderGO.SetActive(true);
				_leg1HolderGO.SetActive(false);
				_leg2HolderGO.SetActive(false);
				_limbHolderGO.SetActive(false);

				LoadAndAttachBodyPart(prefabPath, _wing1HolderGO.transform);
				LoadAndAttachBodyPart(prefabPath, _wing2HolderGO.transform);
				break;
			case MutationType.Leg:
				_head1HolderGO.SetActive(false);
				_head2HolderGO.SetActive(false);
				_wing1HolderGO.SetActive(false);
				_wing2HolderGO.SetActive(false);
				_leg1HolderGO.SetActive(true);
				_leg2HolderGO.SetActive(true);
				_limbHolderGO.SetActive(false);
				
				LoadAndAttachBodyPart(prefabPath, _leg1HolderGO.transform);
				LoadAndAttachBodyPart(prefabPath, _leg2HolderGO.transform);
				break;
			// Limb uses a single holder instead of a pair.
			case MutationType.Limb:
				_head1HolderGO.SetActive(false);
				_head2HolderGO.SetActive(false);
				_wing1HolderGO.SetActive(false);
				_wing2HolderGO.SetActive(false);
				_leg1HolderGO.SetActive(false);
				_leg2HolderGO.SetActive(false);
				_limbHolderGO.SetActive(true);
				
				LoadAndAttachBodyPart(prefabPath, _limbHolderGO.transform);
				break;
		}
	}

	private void DestroyChild(Transform parent)
	{
		if (parent.childCount > 0)
		{
			Transform child = parent.GetChild(0);
			if (child != null)
			{
				// Detaching first drops childCount at once, because Destroy only takes effect at
				// the end of the frame.
				child.parent = null;
				Destroy(child.gameObject);
			}
		}
	}

	private void LoadAndAttachBodyPart(string prefabPath, Transform parent)
	{
		GameObject prefabGO = Instantiate(Resources.Load(prefabPath)) as GameObject;

		// Remove Animation Controller to let Mutation Holders animate the part.
		MutationAnimController animController = prefabGO.GetComponent<MutationAnimController>();
		if (animController != null)
		{
			Destroy(animController);
		}

		Animation anim = prefabGO.GetComponent<Animation>();
		if (anim != null)
		{
			Destroy(anim);
		}

		if (prefabGO != null)
		{
			Transform tf = prefabGO.transform;
			tf.parent = parent;
			tf.localPosition = Vector3.zero;
			tf.localScale = Vector3.one;
			tf.localEulerAngles = Vector3.zero;
		}

		// Change Layer to UI.
		Transform[] tfs = prefabGO.GetComponentsInChildren<Transform>();
		foreach (Transform tf in tfs)
		{
			// Every descendant is moved, not only the root, so the whole part is on the UI layer.
			tf.gameObject.layer = LayerMask.NameToLayer("UI");
		}
	}
}
