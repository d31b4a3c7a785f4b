/*
 * Loads upgrade definitions from the text asset Databases/UpgradeDatabase under Resources into the
 * static upgrades list when an instance wakes, and offers lookups by UpgradeType. Because the list
 * is static, GetUpgradeData and GetUpgradeCost depend on some instance's Awake having run first,
 * and each later Awake replaces the list with a freshly parsed one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeDatabase : MonoBehaviour 
{
    public static List<UpgradeItemData> upgrades { get; private set; }

	private static UpgradeDatabase _instance;

	public static UpgradeDatabase instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType<UpgradeDatabase>();

			return _instance;
		}
	}

	void Awake() 
	{
		LoadDatas();
	}

    private void LoadDatas()
    {
        upgrades = new List<UpgradeItemData>();

        
		TextAsset txtAsset = Resources.Load("Databases/UpgradeDatabase") as TextAsset;
        
        string[] items = CSVHelper.SplitCsvToRows(txtAsset);

        // Starts at row 1 to skip the header and stops before the last row; with 6 rows, rows 1 to
        // 4 become items.
        for (int i = 1, imax = items.Length - 1; i < imax; i++)
        {
            upgrades.Add(new UpgradeItemData(items[i]));
        }
    }

	public static UpgradeItemData GetUpgradeData(UpgradeType uType)
	{		
		// Linear scan returning the first match; a miss is logged and yields null.
		foreach(UpgradeItemData iUp in upgrades)
		{
			if(iUp.upgradeType == uType)
				return iUp;
		}
		
		Debug.Log ("Upgrade " + uType + " was not flound! Please check the UpgradeDatabase.cs");
		return null;
	}

	public static Cost GetUpgradeCost(UpgradeType uType, int lvl)
	{
		foreach (UpgradeItemData iUp in upgrades)
		{
			if(uType == iUp.upgradeType)
			{
				return iUp.UpgradeCost(lvl);
			}
		}

		Debug.Log ("Upgrade " + uType + " was not flound! Please check the UpgradeDatabase.cs");
		// An unknown type yields a fallback Cost built from "0-C" instead of null.
		return new Cost("0-C");
	}

	[ContextMenu("PrintDatabase")]
	public void PrintDatabase()
	{
		// Runs from the inspector context menu; outside play mode the list has not been loaded, so
		// it only logs a hint.
		if(!Application.isPlaying)
		{
			Debug.Log ("Please run this when the app is playing.");
			return;
		}
		
		foreach (var item in upgrades) 
		{
			Debug.Log (item.ToString());
		}
	}
}
