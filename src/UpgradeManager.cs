/*
 * Runs one timed pet upgrade at a time and keeps it across sessions. DoUpgrade charges the cost
 * and sets a target finish time; Update then checks once per unscaled second, refreshing the timer
 * label and saving "type|binary time" to PlayerPrefs until the time passes, when CompleteUpgrade
 * raises the pet's level for that upgrade by one. BoostUpgrade pays to finish at once, and Start
 * fills the upgrade list and resumes any saved upgrade.
 */
using System;
using UnityEngine;

public class UpgradeManager : MonoBehaviour 
{
	private const string PREF_UPGRADE_DATA = "UpgradeData";

	public static event UnityEngine.Events.UnityAction completedUpgradeEvent;

	public static UpgradeItemData currentUpgrade
	{
		get;
		private set;
	}

	private static DateTime targetUpgradeTime;

	private float deltaUpdateTime;

	void Start()
	{
		SetUpgradeItems();
		Load();
	}

	private string prefData
	{
		// DateTime.ToBinary keeps the target time exact when Load reads it back with FromBinary.
		get { return currentUpgrade.upgradeType + "|" + targetUpgradeTime.ToBinary(); }
	}

	private void Load()
	{
		if(!PlayerPrefs.HasKey(PREF_UPGRADE_DATA))
			return;

		string[] dataArray = StringHelper.GetStringArrayBy( PlayerPrefs.GetString(PREF_UPGRADE_DATA), "|");
		
		// Enum.Parse expects the enum name that prefData writes before the separator.
		UpgradeType type = (UpgradeType)Enum.Parse(typeof(UpgradeType), dataArray[0]);
		UpgradeItemData data = UpgradeDatabase.GetUpgradeData(type);

		targetUpgradeTime = DateTime.FromBinary( Convert.ToInt64(dataArray[1]));
		
		if(data != null)
			InitUpgradeTimer(data);
	}

	private void Write()
	{
		PlayerPrefs.SetString(PREF_UPGRADE_DATA, prefData );
	}

	public void SetUpgradeItems()
	{
		foreach(UpgradeItemData upgrade in UpgradeDatabase.upgrades)
			UIUpgrade.instance.AddUpgradeItem(upgrade);
	}

	public static void DoUpgrade(UpgradeItemSlot upgradeItemSlot)
	{
		UpgradeItemData upgrade = upgradeItemSlot.upgradeItem;
		UpgradeType type = upgrade.upgradeType;
		int currentUpgradeLevel = PetData.GetUpgradeLevel(type);

		Cost cost = upgrade.UpgradeCost(currentUpgradeLevel);

		if(!MoneyManager.CheckCost(cost))
		{
			UIMessageBox.NotEnoughMoneyMessageBox(cost);
			return;
		}

		// Both time and cost come from the level before this upgrade, read above.
		targetUpgradeTime = UnbiasedTime.Instance.Now().AddSeconds(upgrade.GetUpgradeTime(currentUpgradeLevel));
		MoneyManager.SpendCurrency(cost);

		instance.InitUpgradeTimer(upgrade);

		// Raised as soon as the upgrade is paid for and started, not when it finishes.
		if(completedUpgradeEvent != null)
			completedUpgradeEvent();
	}

	void InitUpgradeTimer(UpgradeItemData upgradeItem)
	{
		currentUpgrade = upgradeItem;
		// The first progress check comes one unscaled second later, and that check is also the
		// first save of this upgrade.
		instance.deltaUpdateTime = Time.unscaledTime + 1;
	}

	public static void BoostUpgrade()
	{
		if(currentUpgrade == null)
			return;

		Cost cost = currentUpgrade.GetBoostCost();

		if(!MoneyManager.CheckCost(cost))
		{
			UIMessageBox.NotEnoughMoneyMessageBox(cost);
			return;
		}
			
		MoneyManager.SpendCurrency(cost);
		instance.CompleteUpgrade();
	}

	private static UpgradeManager _instance;
	public static UpgradeManager instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType<UpgradeManager>();
			return _instance;
		}
	}
	
	void Update()
	{
		if(currentUpgrade == null)
			return;
		
		if(Time.unscaledTime >= deltaUpdateTime)
		{
			deltaUpdateTime = Time.unscaledTime + 1;
			CheckUpgradeProgress();
		}
	}

	void CheckUpgradeProgress()
	{
		double secondsRemaining = this.secondsRemaining;

		if(secondsRemaining <= 0)
		{
			CompleteUpgrade();
			return;
		}
		UpdateUITimer(secondsRemaining);
		Write();
	}

	void UpdateUITimer(double secondsRemaining)
	{
		DateTime zero = new DateTime();
				
		// Seconds are shown as a time of day; 3725 seconds reads 01:02:05, and hours wrap after
		// 24.
		string answer = string.Format("{0:HH:mm:ss}", zero.AddSeconds(secondsRemaining) );
		UIUpgrade.instance.UpdateUpgradeTimer(answer);
	}

	double secondsRemaining
	{
		get { return (targetUpgradeTime - UnbiasedTime.Instance.Now()).TotalSeconds; }
	}

	void CompleteUpgrade()
	{
		PetData.Upgrade(currentUpgrade.upgradeType, 1);

		UpgradeItemSlot itemSlot = UIUpgrade.GetUpgradeItemSlot(currentUpgrade.upgradeType);

		if(itemSlot != null)
			itemSlot.UpdateItemSlot();

		// Clearing this stops Update from checking progress.
		currentUpgrade = null;

		UIUpgrade.instance.HideBoostPanel();
		
		if(PlayerPrefs.HasKey(PREF_UPGRADE_DATA))
			PlayerPrefs.DeleteKey(PREF_UPGRADE_DATA);
	}

	public static bool	isUpgrading
	{
		get
		{
			// Also true when nothing is running but every upgrade is fully upgraded.
			if(currentUpgrade == null && !PetData.allFullyUpgraded)
				return false;
			
			return true;
		}
	}
}
