/*
 * Parses one CSV row of at least nine columns into an event: title, alignment, type, texts, icon,
 * two effect modifiers and an amount. The modifier column must hold exactly two values split by
 * "|". Otherwise it logs and falls back to 0 and 0.
 */
using UnityEngine;

public class EventItemData  {

	public string eventTitle { get; private set; }
	public bool eventAlignment { get; private set; } //True is positive, false is negative
	public GameEventType eventType { get; private set; }
	public string description { get; private set; }
	public string icon { get; private set; }
	public string watchVideoText { get; private set; }
	public string payCoinsText { get; private set; }
	public float[] modifiers { get; private set; }
	public uint amount { get; private set; }

	public EventItemData(string rawData)
	{

		string[] columns = CSVHelper.SplitCsvLine(rawData);

		eventTitle = columns[0];

		// Only the exact, case-sensitive text "Good" marks an event as positive; any other value
		// makes it negative.
		if (columns[1] == "Good")
			eventAlignment = true;
		else
			eventAlignment = false;
		
		// Enum.Parse is case-sensitive here and throws ArgumentException when the column does not
		// name a GameEventType member.
		eventType = (GameEventType) System.Enum.Parse(typeof(GameEventType), columns[2]);
		description = columns[3];
		icon = columns[4];
		watchVideoText = columns[5];
		payCoinsText = columns[6];

		// Example: "1.5|2" becomes modifiers [1.5, 2]. Each part is read with 0 as the default
		// value.
		string[] modifierStrings = DatabaseHelper.GetStringArrayBy(columns[7], "|");

		if(modifierStrings.Length != 2)
		{
			Debug.Log("EventItemData - Effect Modifier should be exactly 2 separated by |. Please check EventDatabase.csv.");
			modifierStrings = new string[] { "0", "0" };
		}

		modifiers = new float[2];
		for(int index = 0; index < 2; index++)
		{
			modifiers[index] = DatabaseHelper.GetFloat(modifierStrings[index], 0f);
		}

		// The cast runs unchecked, so a negative value wraps around; -1 becomes 4294967295.
		amount = (uint) DatabaseHelper.GetInt(columns[8], 0);

	}

	/// <summary>
	/// The default modifier is the first value of the pair, and GetNextModifier returns the second.
	/// </summary>
	public float GetDefaultModifier(){
		return modifiers [0];
	}

	public float GetNextModifier(){
		return modifiers [1];
	}

	public override string ToString ()
	{
		return string.Format ("[EventItemData: eventTitle={0}, eventType={1}, description={2}]", eventTitle, eventType, description);
	}
	
	
}
