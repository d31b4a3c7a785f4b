/*
 * Loads the event table from a CSV in Resources when the component wakes and keeps it in static
 * lists. Every row becomes an EventItemData in eventItems and also goes into the positive or the
 * negative list, depending on eventAlignment. Callers read these statics only after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDatabase : MonoBehaviour {

	private static EventDatabase _instance;


	public static List<EventItemData> eventItems { get; private set; }
	public static List<EventItemData> positiveEventItems { get; private set; }
	public static List<EventItemData> negativeEventItems { get; private set; }

	void Awake () {

		LoadDatas ();

	}

	void LoadDatas () {

		eventItems = new List<EventItemData>();
		positiveEventItems = new List<EventItemData>();
		negativeEventItems = new List<EventItemData>();


		TextAsset databaseCSV = Resources.Load ("Databases/EventDatabase") as TextAsset;
		string[] entityData = CSVHelper.SplitCsvToRows (databaseCSV);

		// Starts at index 1 and stops before the last index, so the first and the last rows are
		// never loaded.
		for (int i = 1; i < entityData.Length - 1; i++) {
			EventItemData itemData = new EventItemData (entityData [i]);


			if (itemData.eventAlignment) {

				positiveEventItems.Add (itemData);

			}else {

				negativeEventItems.Add (itemData);

			}

			eventItems.Add (itemData);
		}

	}

	public static EventItemData GetRandomPositiveEvent () {
		
		// The integer Random.Range excludes its maximum, so every index is valid. An empty list
		// makes Range return 0, and indexing then throws ArgumentOutOfRangeException.
		int randomIndex = UnityEngine.Random.Range (0, positiveEventItems.Count);
		return positiveEventItems [randomIndex];

	}

	/// <summary>
	/// Same picking rule as the positive list, including the exception when the list is empty.
	/// </summary>
	public static EventItemData GetRandomNegativeEvent () {

		int randomIndex = UnityEngine.Random.Range (0, negativeEventItems.Count);
		return negativeEventItems [randomIndex];

	}

	public static EventItemData GetEventByType (GameEventType eventType) {

		// Returns the first event with a matching type, or null when none matches.
		foreach (EventItemData itemData in eventItems) {
			if (itemData.eventType == eventType) {
				return itemData;
			}
		}

		return null;
			
	}

	[ContextMenu ("PrintDatabase")]
	public void PrintDatabase () {

		if (!Application.isPlaying) {
			Debug.Log ("Please run this when the app is playing.");
			return;
		}

		foreach (EventItemData itemData in eventItems) {
			Debug.Log (itemData.ToString ());
		}

	}

	public static EventDatabase instance {
		get {
			// Searches the scene only while the cache is null, so this stays null when no
			// EventDatabase exists.
			if (_instance == null)
				_instance = FindObjectOfType<EventDatabase> ();
			return _instance;
		}
	}

}
