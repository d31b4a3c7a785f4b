/*
 * Keeps the energy shop items in a static list that the rest of the game reads. Load builds the
 * list from a CSV text asset in Resources, and it must run before anything reads energyItems. The
 * instance property finds the scene component on first use and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyDatabase : MonoBehaviour
{
    private static EnergyDatabase _instance;

    public static List<EnergyItemData> energyItems
    {
        get;private set;
    }

    public static void Load()
    {

        energyItems = new List<EnergyItemData>();

        TextAsset databaseCSV = Resources.Load("Databases/EnergyDatabase") as TextAsset;

        string[] entityData = CSVHelper.SplitCsvToRows(databaseCSV);

        // Starts at index 1 and stops before the last index, so the first and the last rows never
        // become items.
        for (int i = 1; i < entityData.Length - 1; i++) {
            EnergyItemData itemData = new EnergyItemData(entityData[i]);
            energyItems.Add(itemData);

        }



    }

    /// <summary>
    /// Returns 0 for an empty list. The &gt;= comparison makes a tie pick the later item, which
    /// holds the same value.
    /// </summary>
    public static double GetHighestExpirationValue()
    {

        double result = 0;

        foreach(EnergyItemData itemData in energyItems)
        {
            if (itemData.expirationInSeconds >= result)
                result = itemData.expirationInSeconds;
        }

        return result;

    }

    [ContextMenu("PrintDatabase")]
    public void PrintDatabase()
    {

        if (!Application.isPlaying)
        {
            Debug.Log("Please run this when the app is playing.");
            return;
        }

        foreach (EnergyItemData itemData in energyItems)
        {
            Debug.Log(itemData.ToString());
        }

    }

    /// <summary>
    /// Searches the scene only while the cache is null, so this stays null when no EnergyDatabase
    /// exists.
    /// </summary>
    public static EnergyDatabase instance {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<EnergyDatabase>();
            return _instance;
        }
    }

}
