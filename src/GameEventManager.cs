/*
 * Schedules a timed random event and applies the player's choice. Update waits until _eventTime
 * passes (or R is released), then starts the event only in Game state, with a living pet and no
 * level transition. Starting means switching to GameEvent state and offering two cards. A chosen
 * card goes through SetEvent to the AskForMoney panel, whose paid, video or cancel callback
 * reaches ApplyEvent. ApplyEvent returns to Game, applies the event's modifier at level 1 for paid
 * or video and level 0 for cancel, and restarts the one-hour timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEventManager : MonoBehaviour {
    const string PREFS_EVENT_TIME = "EventTime";

    /// <summary>
    /// Compared against Time.time, so it holds seconds since startup. Reset sets it to the current
    /// time plus 3600.
    /// </summary>
    static float _eventTime = 0;
    static bool _eventReady = false;
    public static bool noExp { get; private set; }
    public static bool noMoney { get; private set; }
    public static bool zen { get; private set; }

    public EventItemData _selectedEvent;
    private int eventCount = 0;
    static GameEventManager _instance;

    void Awake() {
        noMoney = false;
        noExp = false;
        zen = false;
        Reset();
    }

    public static void LoadData() {
        if (PlayerPrefs.HasKey(PREFS_EVENT_TIME)) {
            var time = PlayerPrefs.GetString(PREFS_EVENT_TIME, _eventTime.ToString());
            // A stored value replaces _eventTime as is. With no stored key and no pending time,
            // the value becomes 3600 and is written back.
            _eventTime = DatabaseHelper.GetFloat(time);
        } else if (_eventTime <= 0) {
            _eventTime = 3600;
            instance.Write();
        }
    }

    private void Write() {
        PlayerPrefs.SetString(PREFS_EVENT_TIME, _eventTime.ToString());
    }

    void OnEnable() {
        // The handlers are attached through the static instance, and OnDisable removes the same
        // three, so each enable adds exactly one set.
        AskForMoney.DoActionFromVideo += instance.AcceptVideoEvent;
        AskForMoney.DoAction += instance.AcceptPaidEvent;
        AskForMoney.CancelAction += instance.AcceptEvent;
    }

    public static void Reset() {
        _eventTime = Time.time + 3600;
        _eventReady = false;
    }

    void AcceptPaidEvent() {
        ApplyEvent(1);
    }
    void AcceptVideoEvent() {
        // The video's end sets GameEvent again, which stopped time and showed the cards once more.
        TimeManager.NormalTimeScale();
        UIEvent.instance.Toggle(false);
        ApplyEvent(1);
    }
    void AcceptEvent() {
        ApplyEvent();
    }

    void ApplyEvent(int lvl = 0) {
        // AskForMoney callbacks that arrive while no GameEvent is showing do nothing here.
        if (!StateManager.Compare(State.GameEvent)) {
            return;
        }
        StateManager.Set(State.Game, true);
        TimeManager.NormalTimeScale();

        // The modifier at index 0 is the cancel outcome and index 1 the paid or video outcome. A
        // modifier of 0 skips every effect and only restarts the timer.
        float mod = _selectedEvent.modifiers[lvl];

        if (mod == 0) {
            Reset();
            return;
        }

        switch (_selectedEvent.eventType) {
            case GameEventType.Obesity:
                MyPet.ai.GetBigger(mod);
                break;
            case GameEventType.ExtraMoney:
                // The coin amount is truncated toward zero. For example, maxCoin 1000 and mod 0.25
                // add 250 coins.
                int add = (int)(MoneyManager.maxCoin * mod);
                MoneyManager.AddCoins(add);
                break;
            case GameEventType.LostMoney:
                break;
            case GameEventType.Confusion:
                // Stopping by name before starting means a repeat event restarts the full
                // duration, so an earlier coroutine cannot clear the flags when its own wait ends.
                StopCoroutine("ConfusionCoroutine");
                StartCoroutine("ConfusionCoroutine", mod);
                break;
            case GameEventType.Epiphany:
                break;
            case GameEventType.Zen:
                StopCoroutine("ZenCoroutine");
                StartCoroutine("ZenCoroutine", mod);
                break;
            case GameEventType.Mutation:
                break;
            case GameEventType.Infection:
                break;
            case GameEventType.Jackpot:
                if (mod > 0) {
                    // The modifier is truncated to an int count for the clutter manager. For
                    // example, 2.7 gives 2.
                    ClutterManager.instance.InitDiarrhea((int)mod);
                }
                break;
        }
        Reset();
    }

    IEnumerator ConfusionCoroutine(float time) {
        // While this runs, noExp and noMoney stay true for mod seconds of scaled game time.
        noExp = true;
        noMoney = true;

        yield return new WaitForSeconds(time);
        noExp = false;
        noMoney = false;
    }
    IEnumerator ZenCoroutine(float time) {
        zen = true;

        yield return new WaitForSeconds(time);
        zen = false;
    }

    void Update() {
        if (_eventReady) {
            InitEvent();
        } else {
            CheckEventTime();
        }
    }

    void CheckEventTime() {
        if (Time.time >= _eventTime) {
            _eventReady = true;
        } else if (Input.GetKeyUp(KeyCode.R)) {
            _eventReady = true;
        }
    }

    private void InitEvent() {
        if (!StateManager.Compare(State.Game) || MyPet.ai.CheckState(CurrentState.Dead) || LevelManager.transitioning) {
            return;
        }
        StateManager.Set(State.GameEvent, true);
        _eventReady = false;
        // Infinity keeps CheckEventTime from marking another event ready until ApplyEvent calls
        // Reset.
        _eventTime = float.PositiveInfinity;

        GenerateRandomEvents();
    }

    private void GenerateRandomEvents() {
        var events = new List<EventItemData>();
        eventCount++;
        // eventCount only grows, so exactly the third event generated by this manager pairs
        // Jackpot with a negative event. All other events pair one positive with one negative in
        // random order.
        if (eventCount == 3) {
            events.Add(EventDatabase.GetEventByType(GameEventType.Jackpot));
            events.Add(EventDatabase.GetRandomNegativeEvent());
        } else if (Random.value <= 0.5f) {
            events.Add(EventDatabase.GetRandomPositiveEvent());
            events.Add(EventDatabase.GetRandomNegativeEvent());
        } else {
            events.Add(EventDatabase.GetRandomNegativeEvent());
            events.Add(EventDatabase.GetRandomPositiveEvent());
        }
        UIEvent.instance.SetEventCards(events);
    }

    public static void SetEvent(EventItemData eventItem) {
        instance._selectedEvent = eventItem;

        UIEvent.instance.Toggle(false);
        UIEvent.imageHolder.parent = AskForMoney.instance.imgGO.transform;
        UIEvent.imageHolder.localPosition = new Vector3(0, 100, 0);

        AskForMoney.ShowFullPanel(instance._selectedEvent);
    }
    void OnDisable() {
        AskForMoney.DoActionFromVideo -= instance.AcceptVideoEvent;
        AskForMoney.DoAction -= instance.AcceptPaidEvent;
        AskForMoney.CancelAction -= instance.AcceptEvent;
    }

    public static GameEventManager instance {
        get {
            if (_instance == null) {
                // The instance is found lazily in the scene on first use and cached afterwards.
                _instance = FindObjectOfType(typeof(GameEventManager)) as GameEventManager;
            }
            return _instance;
        }
    }
}
