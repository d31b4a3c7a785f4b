/*
 * A timed slot for an ongoing evolution. Init stores the evolution data and refreshes the timer
 * and coin cost; pressing it asks for confirmation and then buys the finished evolution at that
 * cost.
 */
using UnityEngine;
using System;

public class UIEvolutionTimedSlot: UITimedItemSlot {

	[SerializeField]
	private UILabel _evolutionCostLabel;


	public EvolutionData evolutionData { get; private set; }

	public void Init(EvolutionData evoData, TimeSpan timeSpan) {
		// Must be set before UpdateInfo, which reads its evolutionCostValue.
		evolutionData = evoData;
		UpdateInfo(timeSpan);
	}

	public override void UpdateInfo(TimeSpan timeSpan) {
		base.UpdateInfo(timeSpan);

		_evolutionCostLabel.text = "" + evolutionData.evolutionCostValue;
	}

	public override void OnPressed() {
		Cost cost = new Cost(CurrencyType.Coin, evolutionData.evolutionCostValue);
		UIMessageBox.ConfirmPurchaseMessageBox("Finish Evolution", cost, ConfirmPressed);
	}


	protected override void ConfirmPressed() {
		// Passes the coin value to LevelManager, which handles the purchase itself.
		LevelManager.BuyFinishEvolution(evolutionData.evolutionCostValue);
	}
}
