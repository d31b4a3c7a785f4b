/*
 * Saves the pet's travel distance and the next obstacle index and position once a second while
 * enabled, and hands the saved obstacle data to Landsgenerator in Init so the land resumes where
 * it stopped. ResetWorld zeroes all three values for a new game.
 */
using UnityEngine;

public class WorldManager : MonoBehaviour
{
	private const string OBSTACLE_INDEX_SAVE = "LandIndex";
	private const string OBSTACLE_POS_SAVE = "LandPos";
	private const string PET_POSITION_SAVE = "PetPos";

	private static int _landIndex;
	private static float _landPos;

	public static float lastXPos
	{
		get { return PlayerPrefs.GetFloat(PET_POSITION_SAVE, 0); }
	}

	void OnEnable()
	{
		TimeManager.everySecondUpdate +=  UpdateWorldInfo;
	}

	public static void Init()
	{
		// Missing keys read as 0, the same values a reset world holds.
		_landIndex = PlayerPrefs.GetInt(OBSTACLE_INDEX_SAVE);
		_landPos = PlayerPrefs.GetFloat(OBSTACLE_POS_SAVE);

		Landsgenerator.InitLandData(_landIndex, _landPos);
	}

	//save which object the player is and current position
	private void UpdateWorldInfo()
	{
		PlayerPrefs.SetFloat(PET_POSITION_SAVE, MyPet.distance);

		PlayerPrefs.SetInt(OBSTACLE_INDEX_SAVE, Landsgenerator._nextObstacleIndex);
		PlayerPrefs.SetFloat(OBSTACLE_POS_SAVE, Landsgenerator._nextObstaclePos);
	}

	//Use for new games
	public static void ResetWorld()
	{
		PlayerPrefs.SetFloat(PET_POSITION_SAVE, 0);
		PlayerPrefs.SetInt(OBSTACLE_INDEX_SAVE, 0);
		PlayerPrefs.SetFloat(OBSTACLE_POS_SAVE, 0);
	}

	void OnDisable()
	{
		TimeManager.everySecondUpdate -=  UpdateWorldInfo;
	}

}
