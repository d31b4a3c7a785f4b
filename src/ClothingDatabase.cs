/*
 * Loads clothing rows from a CSV resource into a static list on first use. It then looks items up
 * by name or picks a random item of a given rarity.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothingDatabase
{
    #region private

    private static List<ClothingItemData> clothings = new List<ClothingItemData>();

    private static bool loaded = false;

    #endregion

    #region contants

    private const string CLOTHING_DATABASE = "Databases/ClothingDatabase";

    #endregion

    #region public

    public static void Load()
    {
        TextAsset csvFile = Resources.Load(CLOTHING_DATABASE) as TextAsset;

        string[] rows = CSVHelper.SplitCsvToRows(csvFile);

        // Starts at row 1 to skip the header and stops before the last element, which is empty
        // when the file ends in a newline.
        for (int row = 1; row < rows.Length-1; row++)
        {
            ClothingItemData aClothingRow = new ClothingItemData(rows[row]);
            clothings.Add(aClothingRow);  
        }

        loaded = true;
    }

    public static ClothingItemData GetClothingByName(string n)
    {
        if (!loaded)
        {
            Load();
        }

        // A linear scan that returns the first match, or null when no name matches.
        for (int index = 0; index < clothings.Count; index++)
        {
            if (clothings[index].name == n)
            {
                return clothings[index];
            }
        }

        return null;
    }

    public static ClothingItemData GetRandomClothingByRarity(Rarity r)
    {

        if (!loaded)
        {
            Load();
        }

        List<ClothingItemData> filteredClothings = new List<ClothingItemData>();

        for (int index = 0; index < clothings.Count; index++)
        {
            if (clothings[index].rarity == r)
            {
                filteredClothings.Add(clothings[index]);
            }
        }

        // Random.Range with integer arguments excludes its upper bound, so any filtered index can
        // be chosen.
        return filteredClothings[UnityEngine.Random.Range(0, filteredClothings.Count)];
    }

    #endregion
}
