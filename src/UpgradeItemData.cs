/*
 * Holds one upgrade's per-level data parsed from a single CSV row. Column 0 names the UpgradeType,
 * and columns 1 to 3 hold '|'-separated lists of upgrade costs, boost costs and upgrade times,
 * with one entry per level. A level number indexes all three lists, and maxLevel is the number of
 * upgrade costs. UpgradeCost and GetUpgradeTime return a "0-C" cost or a time of 0 for levels at
 * or past the end of their list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeItemData
{          
    public UpgradeType upgradeType { get; private set; }    
	/// <summary>
	/// E.g. three '|'-separated upgrade costs give maxLevel 3.
	/// </summary>
	public int maxLevel {get { return upgradeCosts.Count; }}

    List<Cost> upgradeCosts = new List<Cost>();
    List<Cost> boostCosts = new List<Cost>();
    List<double> upgradeTimes = new List<double>();

	public UpgradeItemData(string rawData)
    {
        string[] brokenDownData = CSVHelper.SplitCsvLineSimple(rawData);        
        // Enum.Parse is case-sensitive and throws when the text names no UpgradeType member.
        upgradeType = (UpgradeType)System.Enum.Parse(typeof(UpgradeType), brokenDownData[0]);

        //upgrade Costs
        string[] upCosts = StringHelper.GetStringArrayBy(brokenDownData[1], "|");
        foreach (string rawCosts in upCosts)
        {
            Cost c = new Cost(rawCosts);
            upgradeCosts.Add(c);
        }

        //boost Costs
        string[] brCosts = StringHelper.GetStringArrayBy(brokenDownData[2], "|");
        foreach (string rawCosts in brCosts)
        {
            Cost c = new Cost(rawCosts);
            boostCosts.Add(c);
        }

        //upgrade times
        string[] upTimes = StringHelper.GetStringArrayBy(brokenDownData[3], "|");
        foreach (string rawTimes in upTimes)
        {
            // double.Parse uses the current culture, so the file's decimal separator must match
            // it.
            upgradeTimes.Add(double.Parse(rawTimes));
        }


    }

    public Cost UpgradeCost(int level)
    {
        // A level at or past the end, e.g. level 3 with three costs, counts as max level and gets
        // the "0-C" fallback.
        if (level >= upgradeCosts.Count)
            return new Cost("0-C");

        return upgradeCosts[level];
    }

    public double GetUpgradeTime(int level)
    {
        if (level >= upgradeTimes.Count)
        {
            Debug.Log("UpgradeTime for " + upgradeType + " with level of " + level + " is invalid. The level should be within the scope! Unless it's on max level.");
            return 0;
        }

        return upgradeTimes[level];
    }

    public Cost GetBoostCost()
    {
        // Indexed by the pet's current level for this upgrade type.
        Cost c = boostCosts[PetData.GetUpgradeLevel(upgradeType)];
        return c == null ? new Cost("0-C") : c;
    }


	public string BoostCostToString()
	{
		Cost c = GetBoostCost();
		string currencyType = "$";
		// Gem costs get a "G" prefix and all others "$", e.g. a gem cost of 50 reads "G50".
		if (c.currencyType == CurrencyType.Gem) 
		{
			currencyType = "G";
		}

		return currencyType + c.value;
	}

	public override string ToString ()
	{
		// Each value is prefixed with '|', e.g. values 100 and 250 give "|100|250".
		string upgrades = string.Empty;
		foreach (Cost cost in upgradeCosts) 
		{
			upgrades = upgrades + "|" + cost.value;
		}

		return string.Format ("[UpgradeItemData: upgradeType={0}, upgradeCosts={1}]", upgradeType, upgrades); 
	}
}
