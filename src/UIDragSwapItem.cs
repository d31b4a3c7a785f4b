/*
 * A drag-drop item that looks up the SyringeItemSlot on its own object when it wakes.
 */
using UnityEngine;

public class UIDragSwapItem: UIDragDropItem {


	SyringeItemSlot _syringeSlot;

	protected override void Awake() {
		base.Awake();

		_syringeSlot = GetComponent<SyringeItemSlot>();
	}
}
