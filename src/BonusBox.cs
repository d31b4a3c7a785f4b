/*
 * A reward box that registers itself as RewardManager's bonus box and starts hidden. When
 * triggered, it grants a bonus reward and schedules the next bonus distance.
 */
using Prime31;
using UnityEngine;

public class BonusBox : RewardBox
{
    public BonusBox() { }

    protected override void LoadEssentials()
    {
        RewardManager.bonusBox = this;

        _myTF = transform;
        _myGO = gameObject;

        Toggle(false);
    }

    public override void TriggerBox()
    {
        // Nothing triggers while the regular reward box has dropped.
        if (RewardManager.rewardBox.hasDropped)
        {
            return;
        }
        base.TriggerBox();

    }

    protected override void ApplyTriggerBox()
    {
        RewardManager.SetBonusReward();
        ScoreManager.SetNextBonusDistance();
        _onDespawnEvent = null;
    }
}
