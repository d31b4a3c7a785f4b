/*
 * Shows one upgrade in the upgrade list: its name, the cost of its next level, a progress bar and
 * an upgrade button. SetItemSlot reads the current level from PetData each time it runs, so
 * UpdateItemSlot refreshes the view after a level change by running it again with the stored item.
 * DoUpgrade passes this slot to UpgradeManager.
 */
using UnityEngine;

public class UpgradeItemSlot : MonoBehaviour
{
	public UILabel			priceLabel;
	public UILabel			nameLabel;
	public UISprite			iconSprite;
	public UISprite 		barSprite;
	public UISprite 		buttonSprite; 

	public UpgradeItemData upgradeItem { get; private set; }

	public void SetItemSlot(UpgradeItemData item)
	{
		this.upgradeItem = item;
		UpgradeType upType = upgradeItem.upgradeType;

		int currentLevel = PetData.GetUpgradeLevel(upType);

		Cost uCost = upgradeItem.UpgradeCost(currentLevel);
		priceLabel.text = uCost.ToUIString();

		// The float cast avoids integer division: level 2 of maxLevel 5 gives 0.4, and at level 5
		// it reaches 1, which hides the button and price.
		float barFillAmount = (float)currentLevel / upgradeItem.maxLevel;        

		if(barFillAmount >= 1)
		{
			buttonSprite.gameObject.SetActive(false);
			priceLabel.gameObject.SetActive(false);
		}
		else
		{
			buttonSprite.gameObject.SetActive(true);
			priceLabel.gameObject.SetActive(true);
		}
      
		nameLabel.text = upType.ToString ();
                
		barSprite.fillAmount = barFillAmount;        
	}

	public void UpdateItemSlot()
	{
		SetItemSlot (upgradeItem);
	}

	public void DoUpgrade()
	{
		UpgradeManager.DoUpgrade(this);
	}
}
