/*
 * Builds the scrolling list of upgrade slots and controls the boost panel. AddUpgradeItem creates
 * one slot from the prefab under the grid for each UpgradeItemData, fills it, records it in
 * _itemSlots and re-lays out the grid. GetUpgradeItemSlot later finds a recorded slot by type
 * through the lazily found singleton. The boost panel shows one upgrade's name and boost cost, and
 * BoostPressed hands the action to UpgradeManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUpgrade : MonoBehaviour
{
	public UIScrollView 		scrollView;
	public UIGrid 				itemGrid;
	public GameObject 			prefabItemSlotGO;
	public GameObject			boostPanelGO;
	public UILabel				upgradeNameLabel;
	public UILabel				boostTimerLabel;
	public UILabel				boostCostLabel;

	private static UIUpgrade 			_instance;
	/// <summary>
	/// Holds only slots whose prefab has an UpgradeItemSlot, in the order they were added.
	/// </summary>
	private List<UpgradeItemSlot> 		_itemSlots = new List<UpgradeItemSlot>();


	public static UIUpgrade instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType<UIUpgrade>();

			return _instance;
		}
	}

	public void AddUpgradeItem(UpgradeItemData itemData)
	{
		GameObject iGameObject = NGUITools.AddChild(itemGrid.gameObject, prefabItemSlotGO);

		UpgradeItemSlot uiSlot = iGameObject.GetComponent<UpgradeItemSlot>();
		// A prefab without UpgradeItemSlot still adds a child to the grid but is not tracked for
		// lookups.
		if(uiSlot != null)
		{
			uiSlot.SetItemSlot(itemData);
			_itemSlots.Add(uiSlot);
		}

		iGameObject.name = "Item";
		
		// The grid is laid out again after every addition, so adding n items repositions it n
		// times.
		ResetUpgradeGrid();
	}

	private void ResetUpgradeGrid()
	{
		itemGrid.repositionNow = true;
		
		itemGrid.Reposition();
		// Resetting the scroll view after the layout aligns it to the new content bounds.
		scrollView.ResetPosition();
	}

	public void SetBoostUpgradePanel(UpgradeItemData upgradeData)
	{
		upgradeNameLabel.text 	= "Upgrading\n" + upgradeData.upgradeType;
		boostCostLabel.text     = upgradeData.BoostCostToString();

		ToggleBoostPanel(true);
    }

	public void BoostPressed()
	{
		UpgradeManager.BoostUpgrade();
	}

	public void UpdateUpgradeTimer(string s)
	{
		// E.g. "02:15" becomes "Time Left \n02:15", shown on two lines.
		s = "Time Left \n" + s;
		boostTimerLabel.text = s;
	}

	public void HideBoostPanel()
	{
		if(boostPanelGO.activeSelf)
			ToggleBoostPanel(false);
	}

	public void ToggleBoostPanel(bool isShown = true)
	{
		boostPanelGO.SetActive(isShown);
	}

	/// <summary>
	/// Returns the first slot whose type matches, or null if no such slot was added.
	/// </summary>
	public static UpgradeItemSlot GetUpgradeItemSlot(UpgradeType upgradeType)
	{
		foreach(UpgradeItemSlot iSlot in instance._itemSlots)
		{
			if(iSlot.upgradeItem.upgradeType == upgradeType)
				return iSlot;
		}

		return null;
	}
}
