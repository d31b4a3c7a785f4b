/*
 * Holds a price as a currency and an amount, built directly, copied from another Cost, or parsed
 * from an "amount-code" string, and turns it into display text.
 */
using System;


[Serializable]
public class Cost {
    public CurrencyType currencyType;
    public float value;
    public string iapProductId;

    public Cost(Cost cost) {
        currencyType = cost.currencyType;
        value = cost.value;
    }

    public Cost(CurrencyType currency, float amount) {
        currencyType = currency;
        value = amount;
    }


    /// <summary>
    /// Parses text like "250-G": the part before the dash becomes the amount, "G" selects Gem, and
    /// any other code falls back to Coin.
    /// </summary>
    public Cost(string rawData) {
        string[] split = DatabaseHelper.GetStringArrayBy(rawData, "-");

        value = DatabaseHelper.GetInt(split[0], 0);
        if(split[1] == "G") {
            currencyType = CurrencyType.Gem;
        } else {
            currencyType = CurrencyType.Coin;
        }
    }

    /// <summary>
    /// A zero or negative amount shows "Free". Otherwise Gem appends "G", Money prefixes "$", and
    /// every other currency appends "[Poop]" to the formatted number.
    /// </summary>
    public string ToUIString() {
        string returnStr = "Free";

        if (value > 0) {
            returnStr = string.Empty;
            if (currencyType == CurrencyType.Gem) {
                returnStr = NumberHelper.MorphNumber(value);
                returnStr += "G";
            } else if(currencyType == CurrencyType.Money) {
				returnStr = "$";
				returnStr += NumberHelper.MorphNumber(value);
            } else {
                returnStr = NumberHelper.MorphNumber(value);
                returnStr += "[Poop]";
            }
        }

        return returnStr;
    }

    /// <summary>
    /// The amount is followed directly by the enum name, so 250 Gem gives "250Gem".
    /// </summary>
    public override string ToString ()
    {
        return value+currencyType.ToString();
    }
}
