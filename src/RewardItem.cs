/*
 * Holds one reward's type, amount and ID. SyringeRewardItem fills these from a Syringe instead of
 * from arguments.
 */
using UnityEngine;

public class RewardItem {

	public int rewardID { get; protected set; }
	public RewardType rewardType { get; protected set; }
	public int amount { get; protected set; }

	public RewardItem() {
	}

	/// <summary>
	/// rID defaults to -1, so every item built without an ID shares that value when RewardManager
	/// compares IDs.
	/// </summary>
	public RewardItem( RewardType rType, int rAmount = 1, int rID = -1 ) {
		rewardType = rType;
		amount = rAmount;
		rewardID = rID;
	}

	public void UpdateAmount( int newAmount ) {
		amount = newAmount;
	}

}

public class SyringeRewardItem : RewardItem {

	public Syringe syringe { get; private set; }

	public SyringeRewardItem( Syringe rSyringe ) {
		syringe = rSyringe;
		amount = syringe.charge;
		rewardType = RewardType.Syringe;
		rewardID = syringe.mutationID;
	}
}
