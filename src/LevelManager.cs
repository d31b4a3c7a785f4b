/*
 * Tracks the pet's level and runs timed evolutions. CheckLevelUp schedules an evolution when the
 * score meets the requirement for the current level and stores the finish time in PlayerPrefs. On
 * each TimeManager second, CheckScheduleLevelUp reports the time left through OnUpdateEvolution
 * and calls LevelUp when it reaches zero. BuyFinishEvolution pays coins to level up at once, with
 * EvolutionData pricing the remaining minutes. Start re-arms a saved schedule from the time Load
 * read, so Load is expected to run first.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds an evolution finish time and prices finishing the evolution now.
/// </summary>
public class EvolutionData
{
    public EvolutionData(DateTime evoTime)
    {
        evolutionTime = evoTime;
    }

    public int evolutionCostValue
    {
        get
        {
            double minuteLeft = (evolutionTime - UnbiasedTime.Instance.Now()).TotalMinutes;
            // Cost is EVOLUTION_COST_PER_MINUTE times the minutes left, truncated. The clamp only
            // raises it to at least 1, so a cost that truncates to 0 becomes 1.
            int cost = (int)(Constants.EVOLUTION_COST_PER_MINUTE * minuteLeft);

            return Mathf.Clamp(cost, 1, cost);
        }
    }
    public DateTime evolutionTime { get; private set; }

    public void UpdateTime(DateTime evoTime)
    {
        evolutionTime = evoTime;
    }
}
public class LevelManager : MonoBehaviour
{
    public delegate void InitEvolutionDelegate(EvolutionData evoData, TimeSpan timeSpan);
    public static event InitEvolutionDelegate OnInitEvolution;

    public delegate void UpdateEvolutionDelegate(TimeSpan timeSpan);
    public static event UpdateEvolutionDelegate OnUpdateEvolution;

    public delegate void ActionDelegate();
    public static event ActionDelegate OnEvolutionEnd;

    private const string PREFS_LEVEL_UP_SCHEDULE = "ScheduleLevelUp";
    private const string GAMESAVE_PET_LEVEL = "petLevel";
    private const string PREFS_LEVEL = "PetLevel";
    private const string PREFS_FIRST_SCREENSHOT = "FirstScreenshot";

    /// <summary>
    /// Finish time of a scheduled evolution; it has meaning only while scheduledForEvolution is
    /// true.
    /// </summary>
    private static DateTime _evolveTime;
    private static EvolutionData _evolutionData;

    public static bool scheduledForEvolution
    {
        // The saved schedule key alone marks an evolution as pending.
        get { return PlayerPrefs.HasKey(PREFS_LEVEL_UP_SCHEDULE); }
    }

    public static int petLevel { get; private set; }

    public static bool transitioning { get; private set; }
    public static bool imminentEvolution { get; private set; }

    public static int expNeededToLevelUp
    {
        // The index is petLevel - 1, so level 1 reads the first requirement.
        get { return Constants.EVO_SCORE_REQUIREMENTS[petLevel - 1]; }
    }
    public static bool isMaxLevel
    {
        get
        {
            // Levels 1 to 7 can still evolve; level 8 and above count as max.
            return petLevel > 7;
        }
    }

    private static double secondsToEvolve
    {
        get { return (_evolveTime - UnbiasedTime.Instance.Now()).TotalSeconds; }
    }

    [SerializeField]
    private Transform _rewardBoxTF;

    #region MonoBehaviours

    void OnEnable()
    {
        // Subscribed on each enable and removed in OnDisable, so ticks run only while this
        // component is enabled.
        NotificationLocalManager.scheduleNotificationsEvent += ScheduleNotification;
        TimeManager.everySecondUpdate += CheckScheduleLevelUp;
    }

    public static void Load()
    {
        // Falls back to the PlayerPrefs level, then to 1, when the save has no level.
        petLevel = GameSaveManager.GetInt(GAMESAVE_PET_LEVEL, PlayerPrefs.GetInt(PREFS_LEVEL, 1), false);

        if (scheduledForEvolution)
        {
            // Only the first |-separated field is read, as the binary time.
            string[] evolveDat = StringHelper.GetStringArrayBy(PlayerPrefs.GetString(PREFS_LEVEL_UP_SCHEDULE), "|");
            _evolveTime = DateTime.FromBinary(Convert.ToInt64(evolveDat[0]));
        }
        MyPet.ai.DoLevelUp(petLevel, true); // init
    }
    private void Start()
    {
        // The first run takes a screenshot and writes the flag, so this happens once.
        if (!PlayerPrefs.HasKey(PREFS_FIRST_SCREENSHOT))
        {
            ShareManager.QuickScreenshot();
            Write();
        }

        if (!scheduledForEvolution) return;

        // Re-arms with the remaining seconds, which saves the same finish time again and fires
        // OnInitEvolution. A time already past leads to LevelUp on the next tick.
        ScheduleForLevelUp(secondsToEvolve);
    }

    #endregion

    public static void CheckLevelUp()
    {
        // Only one evolution can be pending at a time.
        if (scheduledForEvolution) return;

        // Keeps the index used in both arrays below within bounds.
        if (petLevel > Constants.EVO_SCORE_REQUIREMENTS.Length || petLevel > Constants.EVO_TIME.Length || petLevel <= 0) return;
        if (ScoreManager.currentScore >= Constants.EVO_SCORE_REQUIREMENTS[petLevel - 1])
        {
            // For example, at level 2, reaching EVO_SCORE_REQUIREMENTS[1] schedules an evolution
            // EVO_TIME[1] seconds away.
            ScheduleForLevelUp(Constants.EVO_TIME[petLevel - 1]);
        }
    }
    private void CheckScheduleLevelUp()
    {
        // Cleared on every tick and set again only while the finish is within 10 seconds.
        imminentEvolution = false;

        if (!scheduledForEvolution || MyPet.ai.CheckState(CurrentState.Dead) || isMaxLevel) return;

        TimeSpan timeSpan = TimeSpan.FromSeconds(secondsToEvolve);

        double totalSeconds = timeSpan.TotalSeconds;
        if (totalSeconds <= 10)
            imminentEvolution = true;

        // At or past the finish time the level rises; otherwise listeners get the time left.
        if (totalSeconds <= 0)
            LevelUp();
        else if (OnUpdateEvolution != null)
            OnUpdateEvolution(timeSpan);
    }
    private static void ScheduleForLevelUp(double secondsToEvolve)
    {
        if (isMaxLevel)
        {
            return;
        }

        _evolveTime = UnbiasedTime.Instance.Now().AddSeconds(secondsToEvolve);

        PlayerPrefs.SetString(PREFS_LEVEL_UP_SCHEDULE, _evolveTime.ToBinary().ToString());

        // One EvolutionData is reused across schedules, so listeners holding it see the new time.
        if (_evolutionData == null)
            _evolutionData = new EvolutionData(_evolveTime);
        else
            _evolutionData.UpdateTime(_evolveTime);

        if (OnInitEvolution != null) OnInitEvolution(_evolutionData, TimeSpan.FromSeconds(secondsToEvolve));
        GameplayUIManager.UpdateScore();

        // Asks the player to turn on evolution reminders only when they are off.
        if (NotificationLocalManager.isNotificationEvolutionLocalEnabled) return;
        UIMessageBox.NotificationMessageBox("Would you like to receive a reminder when your pet's evolution is complete?", OptionsManager.ToggleEvolutionNotification);
        
    }

    public static void BuyFinishEvolution(int evoCostValue)
    {
        Cost cost = new Cost(CurrencyType.Coin, evoCostValue);
        // Without enough coins the player sees a message and nothing changes.
        if (!MoneyManager.CheckCost(cost))
            UIMessageBox.NotEnoughMoneyMessageBox(cost);
        else
        {
            // Analytics gets the coin balance from before the spend.
            if (cost.currencyType == CurrencyType.Coin) { GameAnalytics.BuyFinishEvolutionEvent(MoneyManager.coins, Mathf.RoundToInt(cost.value)); }

            MoneyManager.SpendCurrency(cost);
            LevelUp();
        }
    }
    private static void LevelUp()
    {
        // Incremented before the effects and the save, which all read the new petLevel.
        petLevel++;

        Nightmare.DestroyAllNightmares();
        HandBookManager.UpdateHandbook(HandbookContentType.Evolution);

        ShareManager.QuickScreenshot(false, 0);

        GameplayUIManager.DoLevelUp();
        ClutterManager.UpdateMaxPoop();
        MyPet.ai.DoLevelUp(petLevel);
        // Keeps transitioning true for 2 seconds. This needs a LevelManager in the scene, even
        // when reached from static callers.
        instance.StartCoroutine(instance.TransitionCoroutine());

        // Deleting the key ends scheduledForEvolution, so CheckLevelUp can schedule the next
        // evolution.
        PlayerPrefs.DeleteKey(PREFS_LEVEL_UP_SCHEDULE);
        GameplayUIManager.UpdateScore();

        Write();

        if (OnEvolutionEnd != null)
            OnEvolutionEnd();

        // Reaching level 3 asks the player for a review.
        if (petLevel == 3) OptionsManager.DoAskPopUpReview();
    }

    private IEnumerator TransitionCoroutine()
    {
        transitioning = true;
        yield return new WaitForSeconds(2);
        transitioning = false;
    }

    private static void Write()
    {
        GameSaveManager.SetInt(GAMESAVE_PET_LEVEL, petLevel, false);
        // Also sets the first-screenshot flag, so a save written by Reset does not trigger that
        // screenshot again.
        PlayerPrefs.SetInt(PREFS_FIRST_SCREENSHOT, 1);
    }

    public static void Reset()
    {
        // Clears any pending evolution and drops the pet to level 1; _evolutionData and
        // imminentEvolution are left as they are.
        if (PlayerPrefs.HasKey(PREFS_LEVEL_UP_SCHEDULE))
            PlayerPrefs.DeleteKey(PREFS_LEVEL_UP_SCHEDULE);

        petLevel = 1;
        Write();
    }
    private void ScheduleNotification()
    {
        if (!NotificationLocalManager.isNotificationEvolutionLocalEnabled || !scheduledForEvolution) return;
        // EVOLUTION
        TimeSpan timeSpan = TimeSpan.FromSeconds((_evolveTime - UnbiasedTime.Instance.Now()).TotalSeconds);
        // The time left is measured on UnbiasedTime but added to the local DateTime.Now for the
        // notification.
        DateTime newDateTime = DateTime.Now.AddSeconds(timeSpan.TotalSeconds);

        NotificationLocalManager.ScheduleFixedTimeNotifications(Constants.NOTIFY_EVOLUTION_COMPLETE, "Evolution Complete!", newDateTime, false, 1);
    }

    void OnDisable()
    {
        NotificationLocalManager.scheduleNotificationsEvent -= ScheduleNotification;
        TimeManager.everySecondUpdate -= CheckScheduleLevelUp;
    }

    private static LevelManager _instance;
    public static LevelManager instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<LevelManager>(); }

            return _instance;
        }
    }
}
