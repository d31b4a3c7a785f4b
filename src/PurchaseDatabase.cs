/*
 * Loads the purchase CSV from Resources and groups its rows into lists keyed by ShopType, and the
 * first lookup triggers the load.
 */
using UnityEngine;
using System.Collections.Generic;


public class PurchaseDatabase {
    private const string PURCHASE_DATABASE_FILE_LOCATION = "PurchaseDatabase";

    private static Dictionary<ShopType, List<PurchaseData>> shopDict = new Dictionary<ShopType, List<PurchaseData>>();

	private static bool init = false;

	public static void Load() {
		shopDict.Clear();

		TextAsset csv = Resources.Load(PURCHASE_DATABASE_FILE_LOCATION) as TextAsset;
		string[] lines = CSVHelper.SplitCsvToRows(csv);
		// Starts at 1 and stops before the last row, so the first and last rows are never parsed
		// as products.
		for (int i = 1; i < lines.Length - 1; i++) {
			PurchaseData data = new PurchaseData(lines[i]);
			if(!shopDict.ContainsKey(data.shopType)) shopDict[data.shopType] = new List<PurchaseData>();
			shopDict[data.shopType].Add(data);
		}

		init = true;
	}

	public static List<PurchaseData> GetDataByShopType(ShopType shopType) {
		if(!init) Load();
		// Throws KeyNotFoundException when no row had this shop type.
		return shopDict[shopType];
	}

	public void PrintAllData() {
		foreach(List<PurchaseData> datas in shopDict.Values) foreach(PurchaseData data in datas) Debug.Log(data);
	}
}
