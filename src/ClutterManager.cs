/*
 * Manages the pet's poop meter, poop bursts and the rewarded-video poop cooldown, persisting each
 * in PlayerPrefs. Load restores the cooldown, the reward count and the last saved time, and turns
 * the time away into pending poops. Init runs when MutationManager finishes loading and adds those
 * poops to the saved meter. InitDiarrhea caps a count and pauses machines, then starts a coroutine
 * that spawns one poop every 0.02 seconds and restores the pet four seconds after the last one. A
 * once-per-second tick saves the current time and raises events for the reward indicator and
 * countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ClutterManager : MonoBehaviour
{
	public static event UnityEngine.Events.UnityAction<bool> videoRewardAvailableEvent;
	public static event UnityEngine.Events.UnityAction<string> updateVideoPoopEvent;
	/// <summary>
	/// Raised with the current meter and the cap whenever the meter changes or UpdateMaxPoop is
	/// called.
	/// </summary>
	public static event UnityEngine.Events.UnityAction<int,int> updatePoopBarEvent;

	private const string PREFS_NEXT_DIARRHEA_REWARD_TIME = "NextDiarrheaTime";
	private const string PREFS_DIARRHEA_VIDEO_REWARD_COUNT = "DiarrheaVideoRewardCount";

	/// <summary>
	/// Poops currently in the scene; AddActivePoop skips duplicates, and DestroyAllPoopies despawns
	/// every entry.
	/// </summary>
	static List<Poop> _allPoopies = new List<Poop> ();
	private const string PREFS_POOP_METER = "PoopMeterAmount";
	private const string PREF_DOUBLE_OUTPUT = "DoubleOutput";

	private const string PREF_OFFLINE_TIME = "OfflineTime";

	private static int _diarrheaRewardCount = 0;
	/// <summary>
	/// Holds poops earned while offline after Load, then the poops left in a running burst once
	/// InitDiarrhea sets it; the coroutine counts it down.
	/// </summary>
	private static int _offlinePoopCount = 0;
	private static int _poopMeterAmount = 0;

	private static DateTime _nextDiarrheaRewardTime;

	private DateTime _offlineTime;

	private float _invulnerableTime;


	/// <summary>
	/// Set from the start of a burst until four seconds after its last poop; CameraPos and
	/// GameMenuController read it.
	/// </summary>
	public static bool generatingOfflinePoop { get; private set; }

	private System.Collections.IEnumerator poopNumerator;

	#region PoopBoost

	/// <summary>
	/// Cap is 20 plus 2 per common, 10 per uncommon and 50 per rare head part, times 1 + 0.5 × pet
	/// level; e.g. 3 common and 1 rare at level 2 gives (20 + 6 + 50) × 2 = 152.
	/// </summary>
	static int _maxPoopAmount {
		get { 
			int rew = MutationManager.GetBodyPartRarityCount (MutationType.Head, Rarity.Common) * 2;
			rew += MutationManager.GetBodyPartRarityCount (MutationType.Head, Rarity.Uncommon) * 10;
			rew += MutationManager.GetBodyPartRarityCount (MutationType.Head, Rarity.Rare) * 50;

			return (int)((20 + rew) * (1f + 0.5f * LevelManager.petLevel));
		}
	}

	public static bool allowPoopBoost {
		get { 
			return _poopMeterAmount > 0 && !MyPet.inNeed;
		}
	}

	/// <summary>
	/// True if the key exists at all, whatever value it stores, or if the monster pack is owned.
	/// </summary>
	public static bool isDoubleOutput {
		get { 
			return PlayerPrefs.HasKey (PREF_DOUBLE_OUTPUT) || ShopManager.monsterPackSet;
		}
	}

	#endregion

	#region Diarrhea

	/// <summary>
	/// Available once the stored next reward time is now or already past, measured with
	/// UnbiasedTime.
	/// </summary>
	public static bool allowVideoPoop {
		get { 
			return (_nextDiarrheaRewardTime - UnbiasedTime.Instance.Now ()).TotalSeconds <= 0.0;
		}
	}

	#endregion

	/// <summary>
	/// Times are stored as DateTime.ToBinary strings; a missing key means the reward is available
	/// now and no time away is counted.
	/// </summary>
	public static void Load ()
	{
		generatingOfflinePoop = false;

		if (PlayerPrefs.HasKey (PREFS_NEXT_DIARRHEA_REWARD_TIME)) {
			_nextDiarrheaRewardTime = DateTime.FromBinary (System.Convert.ToInt64 (PlayerPrefs.GetString (PREFS_NEXT_DIARRHEA_REWARD_TIME)));
		} else {
			_nextDiarrheaRewardTime = UnbiasedTime.Instance.Now ();
		}

		if (PlayerPrefs.HasKey (PREFS_DIARRHEA_VIDEO_REWARD_COUNT)) {
			_diarrheaRewardCount = PlayerPrefs.GetInt (PREFS_DIARRHEA_VIDEO_REWARD_COUNT, 0);
		}

		if (PlayerPrefs.HasKey (PREF_OFFLINE_TIME)) {
			instance._offlineTime = DateTime.FromBinary (System.Convert.ToInt64 (PlayerPrefs.GetString (PREF_OFFLINE_TIME)));
		} else {
			instance._offlineTime = UnbiasedTime.Instance.Now ();
		}

		// Whole offline intervals become pending poops; e.g. 100 seconds away with a 36-second
		// interval gives 2.
		_offlinePoopCount = (int)(TimeManager.CompareSeconds (UnbiasedTime.Instance.Now (), instance._offlineTime) / Constants.OFFLINE_POOP_INTERVAL);

		ToggleVideoRewardIndicator (allowVideoPoop);
	}

	static void ToggleVideoRewardIndicator (bool show = true)
	{
		if (videoRewardAvailableEvent != null) {
			videoRewardAvailableEvent (show);
		}
	}

	private static void SetNextDiarrheaVideoRewardTime ()
	{
		// The reward count indexes the cooldown table, clamped to its last entry, so cooldowns
		// grow with use and then stay at the final value.
		_nextDiarrheaRewardTime = UnbiasedTime.Instance.Now ().AddSeconds (Constants.VIDEO_REWARD_POOP_TIME [Mathf.Min (Constants.VIDEO_REWARD_POOP_TIME.Length - 1, _diarrheaRewardCount)]);
		Debug.Log (string.Format ("RewardUsageCount:{0} NextUsageTime:{1}", _diarrheaRewardCount, _nextDiarrheaRewardTime));
		WriteNextDiarrheaRewardTime ();
	}

	private static void WriteNextDiarrheaRewardTime ()
	{
		PlayerPrefs.SetString (PREFS_NEXT_DIARRHEA_REWARD_TIME, _nextDiarrheaRewardTime.ToBinary ().ToString ());
	}

	void OnEnable ()
	{
		TimeManager.everySecondUpdate += UpdateOfflineTime;
		NotificationLocalManager.scheduleNotificationsEvent += ScheduleNotification;

		// Init waits for mutations to load because the cap reads head-part counts from
		// MutationManager.
		MutationManager.OnFinishLoading += Init;
	}

	#region Poop

	public static void Init ()
	{
		// The meter restarts from zero so that the saved value and the offline poops are clamped
		// together to the current cap.
		int manualPoopInt = _offlinePoopCount + PlayerPrefs.GetInt (PREFS_POOP_METER, 0);
		_poopMeterAmount = 0;
		UpdatePoopMeter (manualPoopInt);
	}

	public static void UpdatePoopMeter (int amount = 1)
	{
		// Clamped to the range from 0 to the cap and saved on every call; a negative amount drains
		// it, as DoPoopBoost does.
		_poopMeterAmount = Mathf.Clamp (_poopMeterAmount + amount, 0, _maxPoopAmount);
		PlayerPrefs.SetInt (PREFS_POOP_METER, _poopMeterAmount);

		if (updatePoopBarEvent != null) {
			updatePoopBarEvent (_poopMeterAmount, _maxPoopAmount);
		}
	}

	/// <summary>
	/// Re-raises the bar event with a freshly computed cap and leaves the stored meter unchanged.
	/// </summary>
	public static void UpdateMaxPoop ()
	{
		if (updatePoopBarEvent != null) {
			updatePoopBarEvent (_poopMeterAmount, _maxPoopAmount);
		}
	}

	#endregion

	#region Diarrhea

	/// <summary>
	/// Does nothing unless the cooldown is over, the main menu is showing, the pet is in Normal
	/// state and a rewarded video is ready.
	/// </summary>
	public static void InitDiarrheaVideoReward ()
	{
		if (!allowVideoPoop) {
			return;
		}
		if (!StateManager.Compare (State.MainMenu)) {
			return;
		}
		if (MyPet.ai.currentState != CurrentState.Normal) {
			return;
		}
		if (!AdsManager.isRewardedVideoAvailable) {
			return;
		}

		// The count is raised and saved before the video plays, so it advances whether or not the
		// reward callback runs.
		_diarrheaRewardCount++;
		PlayerPrefs.SetInt (PREFS_DIARRHEA_VIDEO_REWARD_COUNT, _diarrheaRewardCount);

		StateManager.Set (State.Game, true);

		AdsManager.ShowRewardedVideoAd (instance.DiarrheaVideoReward, null);
		MyPet.ai.TogglePausePet (true);
		ToggleVideoRewardIndicator (false);
	}

	/// <summary>
	/// Reward callback: starts the next cooldown, runs a burst of the full cap, then also fills the
	/// meter to its cap.
	/// </summary>
	void DiarrheaVideoReward ()
	{
		SetNextDiarrheaVideoRewardTime (); // set/reset the cooldown after the video has been shown.

		instance.InitDiarrhea (_maxPoopAmount);
		UpdatePoopMeter (_maxPoopAmount);

		if (NotificationLocalManager.isNotificationVideoPoopLocalEnabled) {
			return;
		}
	}

	/// <summary>
	/// Spends the whole meter on one burst; InitDiarrhea reads the amount before UpdatePoopMeter
	/// empties the meter.
	/// </summary>
	public static void DoPoopBoost ()
	{
		if (!allowPoopBoost) {
			return;
		}

		instance.InitDiarrhea (_poopMeterAmount);
		MyPet.ai.TogglePausePet (true);
		UpdatePoopMeter (-_poopMeterAmount);
	}

	/// <summary>
	/// Revive bursts use the full cap and the fixed "Poop" kind, and only happen after all
	/// tutorials are complete.
	/// </summary>
	public static void DoRevivePoop ()
	{
		if (TutorialManager.areAllTutorialsCompleted) {
			instance.InitDiarrhea (_maxPoopAmount, true);
		}
	}

	/// <summary>
	/// Zero or negative counts, or no energy, do nothing; larger counts are cut to the cap.
	/// </summary>
	public void InitDiarrhea (int poopCount, bool fromRevive = false)
	{
		if (poopCount <= 0) {
			return;
		}
		if (EnergyManager.noEnergy) {
			return;
		}

		if (poopCount > _maxPoopAmount) {
			_offlinePoopCount = _maxPoopAmount;
		} else {
			_offlinePoopCount = poopCount;
		}

		_invulnerableTime = _offlinePoopCount * 0.033333335f;
		_invulnerableTime += 1;

		MechanicManager.ToggleMachines (false);
		MechanicManager.StopUnlockedSystemFromRunning ();
		generatingOfflinePoop = true;

		GameplayUIManager.UpdateStatus ("I'm Pooping!");
		// The enumerator is kept so Reset can stop this burst.
		StartCoroutine (poopNumerator = SpawnOfflinePoopCoroutine (fromRevive));
	}

	#region Coroutines

	/// <summary>
	/// Waits 0.02 seconds before each poop until the shared counter reaches zero, then runs the end
	/// sequence to completion.
	/// </summary>
	IEnumerator SpawnOfflinePoopCoroutine (bool fromRevive = false)
	{
		while (_offlinePoopCount > 0) {
			yield return new WaitForSeconds (0.02f);
			if(fromRevive){
				MyPet.ai.DoPoop("Poop");
			}else{
				MyPet.ai.DoRandomPoop ();			
			}
			_offlinePoopCount--;
		}
		yield return StartCoroutine (EndOfOfflinePoopCoroutine (fromRevive));
	}

	IEnumerator EndOfOfflinePoopCoroutine(bool fromRevive = false)
	{
		// The flag stays set for four seconds after the last poop; the pet then restarts only if
		// energy remains, and is unpaused either way.
		yield return new WaitForSeconds (4);
		generatingOfflinePoop = false;

		if (!fromRevive)
			OptionsManager.DoAskPopUpReviewAfterPoop ();
		
		yield return null;
		GameplayUIManager.UpdateStatus ("Done Pooping!");
		if (!EnergyManager.noEnergy) {
			MyPet.ai.InitPet ();
		}
		MyPet.ai.TogglePausePet (false);
	}

	/// <summary>
	/// Stops the stored burst coroutine and forgets it; nothing happens when none is stored.
	/// </summary>
	public void Reset ()
	{
		if (poopNumerator == null) {
			return;
		}
		StopCoroutine (poopNumerator);
		poopNumerator = null;
	}

	public static void AddActivePoop (Poop poop)
	{
		if (_allPoopies.Contains (poop)) {
			return;
		}
		_allPoopies.Add (poop);
	}

	/// <summary>
	/// The poop is despawned even when it is not in the list.
	/// </summary>
	public static void DespawnPoop (Poop poop)
	{
		if (_allPoopies.Contains (poop)) {
			_allPoopies.Remove (poop);
		}
		poop.Despawn ();
	}

	public static void DestroyAllPoopies ()
	{
		// Walks backwards because DespawnPoop removes entries during the loop; null or destroyed
		// entries are simply dropped.
		for (int i = _allPoopies.Count - 1; i >= 0; i--) {
			Poop poop = _allPoopies [i];
			if (poop == null) {
				_allPoopies.Remove (poop);
				continue;
			}
			DespawnPoop (poop);
		}
		instance.Reset ();
	}

	#endregion

	#endregion

	#region Notifications

	/// <summary>
	/// Converts the remaining unbiased cooldown into a DateTime.Now-based time for the free-poop
	/// notification.
	/// </summary>
	void ScheduleNotification ()
	{
		if (!NotificationLocalManager.isNotificationVideoPoopLocalEnabled) {
			return;
		}

		double difference = (_nextDiarrheaRewardTime - UnbiasedTime.Instance.Now ()).TotalSeconds;
		TimeSpan timeLeft = TimeSpan.FromSeconds (difference);
		DateTime notificationTime = DateTime.Now.AddSeconds (timeLeft.TotalSeconds);

		NotificationLocalManager.ScheduleFixedTimeNotifications (Constants.NOTIFY_FREE_POOP, "You've got free Poop!", notificationTime, false, 1);
	}

	#endregion

	#region Offline Time

	/// <summary>
	/// Runs every second while enabled, so the saved time marks when the app was last running and
	/// the next Load counts only the time since then.
	/// </summary>
	void UpdateOfflineTime ()
	{
		_offlineTime = UnbiasedTime.Instance.Now ();
		PlayerPrefs.SetString (PREF_OFFLINE_TIME, _offlineTime.ToBinary ().ToString ());

		bool show = allowVideoPoop;
		ToggleVideoRewardIndicator (show);
		// Once the reward is available no countdown is sent; until then, listeners get the
		// remaining time as text.
		if (show) {
			return;
		}

		if (updateVideoPoopEvent != null) {
			double difference = (_nextDiarrheaRewardTime - UnbiasedTime.Instance.Now ()).TotalSeconds;
			TimeSpan timeLeft = TimeSpan.FromSeconds (difference);
			updateVideoPoopEvent (TimeManager.TimeSpanToString (timeLeft));
		}
	}

	#endregion

	void OnDisable ()
	{
		TimeManager.everySecondUpdate -= UpdateOfflineTime;
		NotificationLocalManager.scheduleNotificationsEvent -= ScheduleNotification;

		MutationManager.OnFinishLoading -= Init;
	}

	static ClutterManager _instance;

	/// <summary>
	/// Found in the scene on first use and cached; static methods such as Load and
	/// InitDiarrheaVideoReward rely on one ClutterManager existing.
	/// </summary>
	public static ClutterManager instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType<ClutterManager> ();
			return _instance;
		}
	}

	#region Debug

	/// <summary>
	/// Editor menu action that moves the saved offline time back one day, so the next Load counts a
	/// day of poops, which Init clamps to the cap.
	/// </summary>
	[ContextMenu ("SetOfflineTimeToYesterday")]
	void SetOfflineTimeToYesterday ()
	{
		PlayerPrefs.SetString (PREF_OFFLINE_TIME, UnbiasedTime.Instance.Now ().AddDays (-1).ToBinary ().ToString ());
	}

	/// <summary>
	/// Makes the video reward available now and restarts the cooldown table at its first entry.
	/// </summary>
	public static void ResetDiarrheaVideoReward ()
	{
		_nextDiarrheaRewardTime = UnbiasedTime.Instance.Now ();
		WriteNextDiarrheaRewardTime ();
		_diarrheaRewardCount = 0;
		PlayerPrefs.DeleteKey (PREFS_DIARRHEA_VIDEO_REWARD_COUNT);
	}

	public static void SetNextDiarrheaVideoRewardIn5Seconds ()
	{
		_nextDiarrheaRewardTime = UnbiasedTime.Instance.Now ().AddSeconds (5);
		WriteNextDiarrheaRewardTime ();
	}

	#endregion
}
