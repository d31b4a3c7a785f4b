/*
 * Base for a slotted storage UI. It counts used slots against unlocked ones, shows at most 9, and
 * saves the unlocked count to PlayerPrefs under shopPrefString.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStorage : UIBase
{
	#region Inspector
	[SerializeField] protected UIGrid _itemGrid;
	[SerializeField] protected GameObject _item;
	#endregion

	#region Constants
	private const int MAX_SLOT = 9;
	protected string shopPrefString = string.Empty;
	#endregion

	#region Members
	private int availableSlots = 3;
	protected int usedSlots;
	private bool infiniteSlot;

	private List<IStorageItem> _items;
	#endregion

	#region Methods
	private void Awake ()
	{
		Init();
	}

	/// <summary>
	/// Runs from Awake; it is empty here so that subclasses can override it.
	/// </summary>
	protected virtual void Init ()
	{
		
	}

	protected void UnlockSlots (int count = 1)
	{
		availableSlots+=count;
		PlayerPrefs.SetInt(shopPrefString, availableSlots);
	}

	protected int GetAvailableSlot ()
	{
		int remain = availableSlots-usedSlots;
		// Caps the result at MAX_SLOT: 13 unlocked with 2 used gives 11, which is returned as 9.
		return (remain>MAX_SLOT) ? MAX_SLOT : remain;
	}

	protected int GetLockedSlots ()
	{
		// With 3 slots unlocked, 6 of the 9 are locked.
		return infiniteSlot ? 0 : (MAX_SLOT-availableSlots);
	}

	protected void ObtainInfiniteSlot ()
	{
		// Adds 10 slots, which alone exceeds MAX_SLOT, and sets the flag so no slot counts as
		// locked.
		UnlockSlots(10);
		infiniteSlot = true;
	}

	protected virtual GameObject AddItem ()
	{
		//Create equipment button and add it into grids		
		if(availableSlots>usedSlots){
			// The slot counts as used even when no grid or prefab is set.
			usedSlots++;
			
		    if (_itemGrid != null  && _item != null){
				GameObject child = NGUITools.AddChild(_itemGrid.gameObject,_item);
				// Only children that carry an IStorageItem are kept in _items, and the list is
				// created on first use.
				IStorageItem item = child.GetComponent<IStorageItem>();
				if (item != null){
					if (_items == null){
						_items = new List<IStorageItem>();
					}
					_items.Add(item);
				}
			}
		} else {
			Debug.Log("Not enough slot for new item");
		}
		return null;
	}
	
	protected virtual void RemoveItem ()
	{
		usedSlots--;

		// A remove with nothing used leaves the count at 0; availableSlots is the unlocked total.
		if (usedSlots < 0){
			usedSlots = 0;
		}
	}
	#endregion

	#region Debug
	[ContextMenu("ResetAvailableSlots")]
	public void ResetAvailableSlots ()
	{
		// Only the saved value changes; availableSlots in memory stays as it is.
		PlayerPrefs.SetInt(shopPrefString, 3);
	}
	#endregion
}
