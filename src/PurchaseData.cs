/*
 * Describes one shop product. It is filled either from one twelve-column CSV row or, for a
 * mutation, only with coin prices looked up from SyringeManager.
 */
using System;

[Serializable]
public class PurchaseData {
    public string name; //  0
    public string description;  //  1
    public string sprite;   //  2
    public ShopType shopType;   //  3
    public Cost cost;   //  4 & 5
    public Cost incrementCost;  //  6
    public string iapProductId; //  7
    public bool repurchaseAble; //  8
    public PurchaseType purchaseId; //  9
    public string prefabName;   // 10
    public string enumValue;    // 11

    /// <summary>
    /// Only cost and incrementCost are set here, and every other field keeps its default.
    /// </summary>
    public PurchaseData(MutationType mutationType) {
        cost = new Cost(CurrencyType.Coin, SyringeManager.MutationTypeToBuyValue(mutationType));
        incrementCost = new Cost(CurrencyType.Coin, SyringeManager.MutationTypeToIncrementBuyValue(mutationType));
    }

    /// <summary>
    /// The ShopType and CurrencyType columns must match enum names exactly, since Enum.Parse throws
    /// on unknown text.
    /// </summary>
    public PurchaseData(string rawData) {
        string[] split = CSVHelper.SplitCsvLine(rawData);

        name = split[0];
        description = split[1];
        sprite = split[2];
        shopType = (ShopType)Enum.Parse(typeof(ShopType), split[3]);

        float costValue = DatabaseHelper.GetFloat(split[4], 0);
        CurrencyType costType = (CurrencyType)Enum.Parse(typeof(CurrencyType), split[5]);
        cost = new Cost(costType, costValue);
        // The increment reuses the currency from column 5, and its amount goes through the integer
        // parser.
        incrementCost = new Cost(costType, DatabaseHelper.GetInt(split[6], 0));
        iapProductId = split[7];
        // This is true only for "yes" in any letter case, and any other text, including an empty
        // column, gives false.
        repurchaseAble = split[8].ToLower() == "yes"? true : false;
        // Column 9 holds a number that is cast directly to PurchaseType.
        purchaseId = (PurchaseType)DatabaseHelper.GetInt(split[9], 0);
        prefabName = split[10];
        enumValue = split[11];
    }

    public override string ToString() {
        return string.Format("[PurchaseData: name={0}, sprite={1}, shopType={2}, price={3}, description={4}]", name, sprite, shopType, cost, description);
    }
}
