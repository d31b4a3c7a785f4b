/*
 * When enableOfflineCoins is set, grants a 600-second efficient mode at startup if no reset time
 * is saved or the saved one compares as not ahead of now. It also pays coins for the time since
 * the last session at 20 per minute. Awake handles the efficiency check and Start the payout.
 * Update then, once per second of unscaled time, ends efficient mode on expiry and saves the
 * current time. Times are kept in PlayerPrefs as DateTime.ToBinary strings and read back with
 * DateTime.FromBinary.
 */
using UnityEngine;
using System.Collections;
using System;

public class HabitManager : MonoBehaviour {

    private const string PREF_EFFICIENCY = "EFFICIENCY";
    private const string PREF_LAST_GAME_TIME = "LASTGAMETIME";

	public static DateTime efficiencyExpiration;
	public static DateTime efficiencyResetTime;

    private float deltaUpdateTime;
    public bool enableOfflineCoins;

    private static HabitManager _instance;

    public static bool efficientMode {
        get;
        private set;
    }

    private void Awake() {
        if(enableOfflineCoins) {
            StartUpCheck();
        }
    }

    private void StartUpCheck() {

        // The first per-second check in Update falls one second of unscaled time after startup.
        deltaUpdateTime = Time.unscaledTime + 1f;

        if(PlayerPrefs.HasKey(PREF_EFFICIENCY)) {
            efficiencyResetTime = DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREF_EFFICIENCY)));
            Debug.Log("HabitManager.StartUpCheck - efficiencyResetTime " + efficiencyResetTime);

            if(TimeManager.CompareSeconds(efficiencyResetTime, UnbiasedTime.Instance.Now()) <= 0) {
                InitEfficiency();
            }
        } else {
            InitEfficiency();
        }
    }

    private void Start() {
        if(enableOfflineCoins) {
            SetOfflineCoins();
        }
    }

    private void SetOfflineCoins() {
        if(PlayerPrefs.HasKey(PREF_LAST_GAME_TIME)) {
            DateTime previousGameTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_LAST_GAME_TIME)));
            // The result is used as seconds elapsed since the last save; e.g. 150 s gives 2.5
            // minutes and (int)(2.5 * 20) = 50 coins.
            double timeSpentOffScreen = TimeManager.CompareSeconds(UnbiasedTime.Instance.Now(), previousGameTime);
            double timeWastedInMinutes = timeSpentOffScreen / 60;
            int offlineCoinsToGain = (int)(timeWastedInMinutes * 20);

            if(offlineCoinsToGain > 0) {
                StartCoroutine(GainOfflineCoins(offlineCoinsToGain));
            }
        }
    }

    IEnumerator GainOfflineCoins(int amount) {
        // WaitForSeconds follows scaled time, so the coins arrive one game second after Start.
        yield return new WaitForSeconds(1);
        MoneyManager.AddCoins(amount, false);
    }

	private void InitEfficiency() {
		// efficientMode is switched on only here and off only in CheckEfficiencyDuration.
		efficientMode = true;
		efficiencyExpiration = UnbiasedTime.Instance.Now().AddSeconds(600);
		// The reset time is saved at once, 3600 s after this period ends, so a relaunch within the
		// period or the hour after it grants no new period.
		efficiencyResetTime = efficiencyExpiration.AddSeconds(3600);
		PlayerPrefs.SetString(PREF_EFFICIENCY, efficiencyResetTime.ToBinary().ToString());
	}

    private void Update() {

        if(!enableOfflineCoins) {
            return;
        }

        if(Time.unscaledTime >= deltaUpdateTime) {
            deltaUpdateTime = Time.unscaledTime + 1f;
            CheckEfficiencyDuration();
            // Saving every second keeps the stored last game time within about a second of when
            // the game stopped updating.
            WriteLastGameTime();
        }
    }

    /// <summary>
    /// Once the period expires, the saved reset time stands 3600 s ahead. After that, each check adds
    /// one second to it, so the reset moves no closer while the game runs.
    /// </summary>
    private void CheckEfficiencyDuration() {
        if(TimeManager.CompareSeconds(efficiencyExpiration, UnbiasedTime.Instance.Now()) <= 0
            && efficientMode) {
            efficientMode = false;
        } else if(!efficientMode) {
            if(PlayerPrefs.HasKey(PREF_EFFICIENCY)) {
                efficiencyResetTime = efficiencyResetTime.AddSeconds(1);
                PlayerPrefs.SetString(PREF_EFFICIENCY, efficiencyResetTime.ToBinary().ToString());
            } else {
                // With no saved key, the reset is set 3600 s from now and saved, so later checks
                // take the branch above.
                efficiencyResetTime = UnbiasedTime.Instance.Now().AddSeconds(3600);
                PlayerPrefs.SetString(PREF_EFFICIENCY, efficiencyResetTime.ToBinary().ToString());
            }
        }
    }

    private void WriteLastGameTime() {
        PlayerPrefs.SetString(PREF_LAST_GAME_TIME, UnbiasedTime.Instance.Now().ToBinary().ToString());
    }

    public static HabitManager instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<HabitManager>();
            }
            return _instance;
        }
    }
}
