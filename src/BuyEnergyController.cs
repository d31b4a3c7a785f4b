/*
 * Passes a pressed energy-shop slot's item data to EnergyManager.BuyEnergy, and closes the energy
 * shop on done.
 */
using UnityEngine;

public class BuyEnergyController : MonoBehaviour
{
	public void BuyEnergySlotPressed (EnergyItemSlot itemSlot)
	{
		// Null slots and slots not marked clickable are ignored, so no purchase is made.
		if (itemSlot == null) {
			return;
		}
		if (!itemSlot.isClickable) {
			return;
		}

		EnergyManager.BuyEnergy (itemSlot.energyItemData);
	}

	public void BuyEnergyDoneButtonPressed ()
	{
		EnergyManager.ToggleUIEnergyShop (false);
	}
}
