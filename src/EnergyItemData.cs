/*
 * Builds one energy shop item from a single CSV row: the description, the cost and the expiration
 * in seconds. Column 2 is read with 0 as the default value.
 */
using UnityEngine;

public class EnergyItemData 
{
    public string description { get; private set; }
    public Cost cost { get; private set; }
    public double expirationInSeconds { get; private set; }

    public EnergyItemData(string rawData)
    {
        string[] columns = CSVHelper.SplitCsvLineSimple(rawData);

        description = columns[0];
        cost = new Cost(columns[1]);
        expirationInSeconds = DatabaseHelper.GetFloat(columns[2], 0);

    }

    public override string ToString()
    {
        return string.Format("[EnergyItemData: description={0}, cost={1}, expirationInSeconds={2}]", description, cost, expirationInSeconds);
    }


}
