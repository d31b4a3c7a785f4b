/*
 * Runs the energy shop. EnergyManager supplies the item list, from which one slot is built per
 * item under the grid, and toggles the shop. On show, the shop moves on-screen, hides the back
 * button when there is no energy, and rebuilds the grid so only items whose expiration covers the
 * current seconds remaining stay selectable. The pet is paused while the shop is open and unpaused
 * when it closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEnergy: UIBase {

	#region VARIABLES
	//=============================================================
	// Unity Inspector Variables
	//=============================================================
	[SerializeField]
	private GameObject _buyEnergyPanelGO;

	public UIScrollView scrollView;

	public UIGrid itemGrid;

	public GameObject prefabEnergySlotGO;
	
	public GameObject energyMaskGO;

	public GameObject backGO;
	//=============================================================
	// Private Variables
	//=============================================================
	private Transform _myTF;

	List<EnergyItemSlot> _itemSlots = new List<EnergyItemSlot>();
	#endregion


	//=============================================================
	// SINGLETON 
	//=============================================================
	
	private static UIEnergy _instance;
	
	/// <summary>
	/// If no UIEnergy exists in the scene, one is added to AbstractionManager.go, so this getter
	/// never returns null while that object exists.
	/// </summary>
	public static UIEnergy instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIEnergy>();
				if (_instance == null) {
					_instance = AbstractionManager.go.AddComponent<UIEnergy>();
				}
			}
			return _instance;
		}
	}

	void OnEnable() {
		EnergyManager.ToggleEnergyShop += Toggle;
		EnergyManager.OnSetEnergyItems += SetEnergyItems;
	}


	protected override void ToggleUI(bool shown = true) {

		// The transform is cached on the singleton on first toggle; the rest of this method also
		// goes through instance rather than this.
		if (instance._myTF == null) {
			instance._myTF = instance.transform;
		}

		_buyEnergyPanelGO.SetActive(shown);
		
		if (shown == true){
			instance._myTF.localPosition = Vector3.zero;

            // With no energy left, the back button is hidden, so the shop can only be left by
            // other means.
            if (EnergyManager.noEnergy) {
				instance.backGO.SetActive(false);
			} else {
				instance.backGO.SetActive(true);
			}

			instance.CheckEnergyItemAvailability();
		} else {
			instance._myTF.localPosition = new Vector3(-1000, 0,0);
		}
		
		// Pauses the pet while shown and unpauses it when hidden.
		MyPet.ai.TogglePausePet(shown);
	}

	void SetEnergyItems(List<EnergyItemData> items) {
		foreach (EnergyItemData item in items) {
			// The reference check sits inside the loop, so an empty list does nothing even with
			// missing references, and a missing reference stops before any slot is built.
			if (scrollView == null || itemGrid == null || prefabEnergySlotGO == null) {
				return;
			}

			GameObject goTemp = NGUITools.AddChild(itemGrid.gameObject, prefabEnergySlotGO);

			EnergyItemSlot itemTemp = goTemp.GetComponent<EnergyItemSlot>();
			if (itemTemp != null) {
				itemTemp.SetItemSlot(item);
				
				_itemSlots.Add(itemTemp);
			}

			// Each slot is named after this object plus the running slot count, e.g. the third
			// slot ends in 3; slots without an EnergyItemSlot don't raise the count.
			goTemp.name = name + (_itemSlots.Count);
			
			
			// The grid and scroll view are reset after every added slot, not once at the end.
			ResetUpgradeGrid();
		}
	}

	void CheckEnergyItemAvailability() {

		float secondsRemaining = (float)EnergyManager.secondsRemaining;
		foreach (EnergyItemSlot itemSlotTemp in _itemSlots) {

			Transform slotTransform = itemSlotTemp.transform;

            // Keeps items whose expiration is at least the seconds remaining: with 3600 remaining,
            // a 1800-second item is taken out of the grid, made unselectable and parked off-screen
            // under this transform.
            if (itemSlotTemp.energyItemData.expirationInSeconds >= secondsRemaining){
				itemGrid.AddChild(slotTransform);
				itemSlotTemp.ToggleSelectable(true);
			} else {
				itemGrid.RemoveChild(slotTransform);
				itemSlotTemp.ToggleSelectable(false);
				slotTransform.parent = transform;
				slotTransform.localPosition = new Vector3(-1000, 0,0);
			}
		}

		// One reposition after the loop lays out whichever slots remain in the grid.
		itemGrid.Reposition();
	}

	void ResetUpgradeGrid() {
		itemGrid.repositionNow = true;
		itemGrid.Reposition();
		scrollView.ResetPosition();
	}

	void OnDisable() {
		EnergyManager.ToggleEnergyShop 	-= Toggle;
		EnergyManager.OnSetEnergyItems -= SetEnergyItems;
	}
}
