/*
 * Parses one CSV row into a clothing item's name, type, file path, rarity and durability, or
 * copies these values from another item.
 */
using System;
using UnityEngine;

public class ClothingItemData
{
    public int durability;

    public ClothingItemData(string rawData)
    {
        string[] splitData = CSVHelper.SplitCsvLine(rawData);

        name = splitData[0];

        // Columns 1 and 4 must match the enum member names, because Enum.Parse is case-sensitive
        // here. Column 3 is never read.
        clothingType = (ClothingType)System.Enum.Parse(typeof(ClothingType), splitData[1]);

        // The path is resolved under Application.dataPath.
        filePath = System.IO.Path.Combine(Application.dataPath, splitData[2]);

        rarity = (Rarity)System.Enum.Parse(typeof(Rarity), splitData[4]);

        durability = DatabaseHelper.GetInt(splitData[5], 0);
    }

    public ClothingItemData(ClothingItemData clothingData)
    {
        this.name = clothingData.name;
        this.clothingType = clothingData.clothingType;
        this.filePath = clothingData.filePath;
        this.rarity = clothingData.rarity;
        this.durability = clothingData.durability;
    }

    #region properties

    public string name { get; private set; }

    public ClothingType clothingType { get; private set; }

    public string filePath { get; private set; }

    public Rarity rarity { get; private set; }

    #endregion

    public override string ToString()
    {
       // The file path is left out of this string.
       return string.Format("{0},{1},{2},{3}", name, clothingType, rarity, durability);
    }
}
