/*
 * Tracks the pet's score, stage, furthest distance and highest altitude as static state, saves
 * them to PlayerPrefs and the game save, and decides when the reward and bonus boxes drop. Load
 * must run first: it reads the saved values, works out the next reward and bonus distances, and
 * subscribes the distance updates to TimeManager timers. Every half second UpdateDistanceTravelled
 * moves the record forward, reports it to the leaderboard, and raises indicator events with the
 * distance left to the nearer target. CheckDistance drops each box once the pet is within the drop
 * offset of its target.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreManager {

	/// <summary>
	/// Set true once the marker at the previous record has been shown, so UpdateDistanceTravelled
	/// toggles it on at most once until it is reset.
	/// </summary>
	public static bool isProgressMarkerDropped = false;
	public static event UnityAction updateDistanceEvent;
	public static event UnityAction updateAltitudeEvent;
	public static event UnityAction<float> onDistanceUpdateEvent;
	public static event UnityAction<bool> onToggleDistanceIndicatorEvent;
	public static event UnityAction<string> onRewardEvent;

	/// <summary>
	/// Cache for the scene's marker; the getter searches the scene with FindObjectOfType only while
	/// the cache compares equal to null.
	/// </summary>
	private static LastProgressMarker _lastProgressMarker;
	private static float _currentAltitude;
	private static bool _hasInit;

	private const string GAMESAVE_SCORE = "petExp";
	private const string GAMESAVE_LIFE_TIME_DISTANCE = "lifeTimeDistance";
	private const string PREF_CURRENT_STAGE = "PetStage";
	private const string PREF_SCORE = "PetScore";
	private const string PREF_HIGHSCORE = "PetHighScore";
	private const string PREF_FURTHEST_DISTANCE = "FurthestDistanceTravelled";
	private const string PREF_HIGHEST_ALTITUDE = "HighestAltitude";
	private const string PREF_FASTEST_VELOCITY = "FastestVelocity";

	public static LastProgressMarker lastProgressMarker {
		get {
			if(_lastProgressMarker == null) {
				_lastProgressMarker = Object.FindObjectOfType<LastProgressMarker>();
			}
			return _lastProgressMarker;
		}
		set {
			_lastProgressMarker = value;
		}
	}

	public static float furthestDistanceTravelled {
		get;
		private set;
	}

	public static float highestAltitude {
		get;
		private set;
	}

	public static int currentScore {
		get;
		private set;
	}

	public static int highScore {
		get;
		private set;
	}

	/// <summary>
	/// Not cached: every read and write goes straight to PlayerPrefs, so the stage survives
	/// restarts and GetTargetDistance always sees the stored value.
	/// </summary>
	public static int currentStage {
		get {
			return PlayerPrefs.GetInt(PREF_CURRENT_STAGE, 0);
		}
		set {
			PlayerPrefs.SetInt(PREF_CURRENT_STAGE, value);
		}
	}

	/// <summary>
	/// Distance at which the next reward box drops, taken from currentStage;
	/// _bonusRewardDropDistance is always a multiple of BONUS_PRIZE_REQUIRED_DISTANCE.
	/// </summary>
	private static float _targetDistance;
	private static float _bonusRewardDropDistance;


	public static void Load() {
		//Add GC Event
		GameCenterPlayGamesManager.onMyScoreLoadedEvent += UpdateLifeTimeDistanceFromServer;
		//Set Score
		currentScore = GameSaveManager.GetInt(GAMESAVE_SCORE, 0, false);
		//Set high score
		highScore = PlayerPrefs.GetInt(PREF_HIGHSCORE, 0);
		furthestDistanceTravelled = PlayerPrefs.GetFloat(PREF_FURTHEST_DISTANCE, 0f);
		// A record under 10 units counts as already marked, so no marker appears near the start;
		// for example, a record of 4 gives true and a record of 250 gives false.
		isProgressMarkerDropped = furthestDistanceTravelled >= 10f ? false : true;
		highestAltitude = PlayerPrefs.GetFloat(PREF_HIGHEST_ALTITUDE, 0f);
		//Get Reward Box/Bonus Ball Target distances
		_targetDistance = GetTargetDistance();
		// Steps the bonus target in whole multiples until it lies beyond WorldManager.lastXPos;
		// for example, a step of 500 and lastXPos 1200 go 500, 1000, 1500 and stop at 1500.
		_bonusRewardDropDistance = Constants.BONUS_PRIZE_REQUIRED_DISTANCE;
		float worldLastXPos = WorldManager.lastXPos;
		while(_bonusRewardDropDistance <= worldLastXPos) {
			_bonusRewardDropDistance += Constants.BONUS_PRIZE_REQUIRED_DISTANCE;
		}
		//Event Listeners
		TimeManager.halfASecondUpdate += UpdateDistanceTravelled;
		TimeManager.every10SecondUpdate += UpdateDistanceAchievement;
		_hasInit = true;
	}

	/// <summary>
	/// Saves the zeroed score and stage at once and refreshes the UI; the high score is kept.
	/// </summary>
	public static void ResetScore() {
		currentScore = 0;
		currentStage = 0;
		isProgressMarkerDropped = false;
		Write();
		GameplayUIManager.UpdateScore();
	}

	private static void Write() {
		GameSaveManager.SetInt(GAMESAVE_SCORE, currentScore, false, SyncBehaviour.AutoSync);
		PlayerPrefs.SetInt (PREF_HIGHSCORE, highScore);
	}

	/// <summary>
	/// The heart popup shows even while an evolution is pending, but the score is then ignored.
	/// Otherwise the high score is raised when passed and saved, and CheckLevelUp runs last so it
	/// sees the new total.
	/// </summary>
	public static void AddScore(int score, bool isSatisfied = false) {
		UIPopup.DoHeartPopup(score);
		if (LevelManager.scheduledForEvolution) {
			return;
		}
		CheckTrap(score);
		currentScore += score;
		if (currentScore > highScore) {
			highScore = currentScore;
		}
		
		GameplayUIManager.UpdateScore ();
		Write ();
		LevelManager.CheckLevelUp();
	}

	private static void UpdateDistanceTravelled() {
		float petDistance = MyPet.distance;
		// Drop ProgressMarker if demanded
		if(petDistance > furthestDistanceTravelled - 10f && !isProgressMarkerDropped) {
			lastProgressMarker.Toggle(true);
			isProgressMarkerDropped = true;
		}

		if(petDistance > furthestDistanceTravelled) {
			furthestDistanceTravelled = petDistance;
			// The leaderboard takes hundredths as a long, so the cast truncates: 123.456 becomes
			// 12345.
			GameCenterPlayGamesManager.ReportLeaderboard(LeaderboardName.Distance, (long)(furthestDistanceTravelled * 100));
			PlayerPrefs.SetFloat(PREF_FURTHEST_DISTANCE, furthestDistanceTravelled);
		}

		if(updateDistanceEvent != null) {
			updateDistanceEvent();
		}

		// Points the indicator at whichever target is smaller, and a tie goes to the reward box;
		// with a reward at 600 and a bonus at 500, it uses 500 and the label is "BONUS".
		float targetDistance = _targetDistance <= _bonusRewardDropDistance ? _targetDistance : _bonusRewardDropDistance;
		float distanceRelativ = targetDistance - MyPet.distance;

		if(onDistanceUpdateEvent != null) {
			onDistanceUpdateEvent(distanceRelativ);
		}

		if(onToggleDistanceIndicatorEvent != null && MyPet.petMovement.isMoving) {
			// Visible only while moving and when the target is between 20 and 100 units ahead;
			// when not moving, subscribers are told to hide it.
			onToggleDistanceIndicatorEvent(distanceRelativ <= 100f && distanceRelativ >= 20f);
			if(onRewardEvent != null) {
				onRewardEvent(_targetDistance <= _bonusRewardDropDistance ? "REWARD" : "BONUS");
			}
		}
		else if(onToggleDistanceIndicatorEvent != null) {
			onToggleDistanceIndicatorEvent(false);
		}

		if(petDistance >= Constants.DISTANCE_ASK_REVIEW) {
			OptionsManager.DoAskPopUpReview();
		}
	}

	private static void UpdateDistanceAchievement() {
		// Adds the run's rounded distance to the saved lifetime total for reporting only, without
		// storing it, so repeated ten-second reports do not pile up. UpdateLifeTimeDistance below
		// does store the sum, so each call adds the current run again.
		long lifeTimeDistance = Mathf.RoundToInt(MyPet.distance) + GameSaveManager.GetLong(GAMESAVE_LIFE_TIME_DISTANCE, 0L, true);
		GameCenterPlayGamesManager.ReportAchievements(AchievementName.Distance, (int)lifeTimeDistance);
	}

	public static void UpdateLifeTimeDistance() {
		long lifeTimeDistance = Mathf.RoundToInt(MyPet.distance) + GameSaveManager.GetLong(GAMESAVE_LIFE_TIME_DISTANCE, 0L, true);
		GameSaveManager.SetLong (GAMESAVE_LIFE_TIME_DISTANCE, lifeTimeDistance, true, SyncBehaviour.AutoSync);		
	}

	private static void UpdateLifeTimeDistanceFromServer(LeaderboardName leaderboardName, long serverfurthestDistanceTravelled) {
		if(leaderboardName == LeaderboardName.Distance) {
			// Server values are in hundredths, like the reported ones; a value of 45000 becomes
			// 450, and it replaces the local record only if larger.
			if(serverfurthestDistanceTravelled / 100f > furthestDistanceTravelled) {
				furthestDistanceTravelled = serverfurthestDistanceTravelled / 100f;
				PlayerPrefs.SetFloat(PREF_FURTHEST_DISTANCE, furthestDistanceTravelled);
			}
		}
	}

	public static void UpdateAltitude(float altitude) {
		// Changes of 0.1 or less are ignored, and _currentAltitude moves only on an accepted
		// change, so a slow drift is measured from the last accepted value.
		if(Mathf.Abs(_currentAltitude - altitude) <= 0.1f) {
			return;
		}
		_currentAltitude = altitude;
		if(altitude > highestAltitude) {
			highestAltitude = altitude;
			PlayerPrefs.SetFloat(PREF_HIGHEST_ALTITUDE, highestAltitude);
		}

		if(updateAltitudeEvent != null) {
			updateAltitudeEvent();
		}
	}

	public static void CheckDistance() {
		// Each box drops REWARD_BOX_X_DROP_OFFSET before its target and only if it has not dropped
		// yet. The remaining distance becomes the box's X offset, so it lands at the target
		// itself.
		if(MyPet.distance >= _targetDistance - Constants.REWARD_BOX_X_DROP_OFFSET && !RewardManager.rewardBox.hasDropped) {
			ReachedTargetDistance(_targetDistance - MyPet.distance);
		}

		if(MyPet.distance >= _bonusRewardDropDistance - Constants.REWARD_BOX_X_DROP_OFFSET && !RewardManager.bonusBox.hasDropped) {
			ReachedBonusTargetDistance(_bonusRewardDropDistance - MyPet.distance);
		}
	}

	private static void ReachedTargetDistance(float xOffset) {
		// Places the box at the target's X and 10 units above the pet's current altitude.
		RewardManager.rewardBox.UpdateOffset(new Vector3(xOffset, MyPet.altitude + 10f, 0));
		RewardManager.rewardBox.Toggle(true);
		// When both targets fall on the same distance the reward box wins: the bonus box is hidden
		// and its target moves one step on.
		if(_targetDistance == _bonusRewardDropDistance) {
			RewardManager.bonusBox.Toggle(false);
			SetNextBonusDistance();
		}
	}

	/// <summary>
	/// The stage is incremented in PlayerPrefs before the lookup, so the new target belongs to the
	/// next stage.
	/// </summary>
	public static void SetNextRewardDistance() {
		currentStage++;
		_targetDistance = GetTargetDistance();
	}

	/// <summary>
	/// Fixed table up to stage 5, then linear: stage 6 gives 15000 and stage 7 gives 17500; that
	/// branch also assigns _targetDistance itself.
	/// </summary>
	static float GetTargetDistance() {
		switch(currentStage) {
		case 0:
			return 	8;
		case 1:
			return 	100;
		case 2:
			return 	300;
		case 3:
			return 	600;
		case 4:
			return 	1200;
		case 5:
			return 	2500;
		default:
			_targetDistance = 2500*currentStage;
			return _targetDistance;
		}
	}

	private static void ReachedBonusTargetDistance(float xOffset) {
		RewardManager.bonusBox.UpdateOffset(new Vector3(xOffset, MyPet.altitude + 10f, 0));
		RewardManager.bonusBox.Toggle(true);
	}

	public static void SetNextBonusDistance() {
		_bonusRewardDropDistance += Constants.BONUS_PRIZE_REQUIRED_DISTANCE;
	}

	static void CheckTrap(int score) {
	}

	public static void ResetStage() {
		currentStage = 0;
	}

	/// <summary>
	/// Removes only the saved key; the in-memory record stays until the next Load, and a later
	/// record breaker writes the key again.
	/// </summary>
	public static void ResetFurthestDistance() {
		PlayerPrefs.DeleteKey (PREF_FURTHEST_DISTANCE);
	}
}
