/*
 * Reward pop-up driven by RewardManager events. progressRewardEvent fills the slots and sizes the
 * background to match. toggleRewardEvent shows or hides the panel through Toggle and ToggleUI.
 * Showing freezes the time scale and hiding restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIProgressReward : UIBase
{
    [SerializeField]
    GameObject _panelGO;

    [SerializeField]
    UIGrid _myGrid;

    [SerializeField]
    UISprite _bg;

    [SerializeField]
    List<RewardItemSlot> rewardItemSlots = new List<RewardItemSlot>();

    void OnEnable()
    {
        RewardManager.progressRewardEvent += SetRewardItems;
        RewardManager.toggleRewardEvent += Toggle;
    }

    void SetRewardItems(List<RewardItem> rewardItems)
    {
        int rewardItemsCount = rewardItems.Count;

        // Slots past the number of items are hidden. Items past the number of slots are ignored.
        for (int i = 0; i < rewardItemSlots.Count; i++)
        {
            RewardItemSlot rewardItemSlot = rewardItemSlots[i];

            if (i >= rewardItemsCount)
            {
                rewardItemSlot.ToggleReward(false, RewardType.None);
                continue;
            }

            RewardItem rewardItem = rewardItems[i];
            rewardItemSlot.SetReward(rewardItem);
        }

        // Background width follows the item count: 1 gives 450, 2 gives 537, and 0 or 3 or more
        // give 791.
        switch (rewardItemsCount)
        {
            case 2:
                _bg.width = 537;
                break;
            case 1:
                _bg.width = 450;
                break;
            default:
                _bg.width = 791;
                break;
        }
    }

    protected override void ToggleUI(bool show = true)
    {
        _panelGO.SetActive(show);
        // Forces the grid to lay out again now, because slots may have been hidden or filled since
        // the last layout.
        _myGrid.repositionNow = true;
        _myGrid.Reposition();
        // Pet movement is switched off both when showing and when hiding.
        MyPet.petMovement.ToggleMove(false);

        if (show)
        {
            TimeManager.StopTimeScale();
        }
        else
        {
            TimeManager.NormalTimeScale();
        }
    }

    /// <summary>
    /// Asks RewardManager to hide the pop-up, then grants the overflow syringe through
    /// SyringeManager.
    /// </summary>
    public void OnHideClick()
    {
        RewardManager.HideRewardPopUp();
        SyringeManager.AddOverflowSyringe();
    }

    public void OnIncreaseClick()
    {
    }

    void OnDisable()
    {
        RewardManager.progressRewardEvent -= SetRewardItems;
        RewardManager.toggleRewardEvent -= Toggle;
    }
}
