using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, filled lazily by the instance getter below rather than assigned in Awake.
    /// </summary>
    private static GameManager _instance;
    
    private const string GAMESAVE_FRESH_INSTALL = "freshInstall";
    
    private const float REVIVE_DELAY_POPUP = 2.5f;

    public static bool isCriticalProcess
    {
        get
        {
            // Any state other than Game or GameEnd counts as critical by itself; otherwise any one
            // of the busy flags that follow is enough.
            var isOutOfGame = !StateManager.Compare(State.Game) && !StateManager.Compare(State.GameEnd);
            
            return isOutOfGame || ClutterManager.generatingOfflinePoop || EnergyManager.noEnergy || 
                MyPet.ai.currentNeed != null || SyringeMechanic.isInUse || UISyringe.isShown;
        }
    }

    /// <summary>
    /// are you playing game for the first time
    /// </summary>
    public static bool freshInstall
    {
        // A missing key reads as true, so a first run counts as a fresh install until Start writes
        // false.
        get { return GameSaveManager.GetBool(GAMESAVE_FRESH_INSTALL, true, true); }
    }
    
    public static bool gameEnd
    {
        get {
            // Only the Revive and Score states count as game end.
            if (StateManager.Compare(State.Revive) || StateManager.Compare(State.Score))
                return true;

            return false;
        }
    }

    void Awake()
    {
        // Each downloaded server save rechecks tutorial triggers; OnDestroy removes this handler.
        GameSaveManager.onDownloadedServerGameSaveEvent += ServerGameSaveUpdate;
        StateManager.Set(State.Loading, true);
        ScreenHelper.Init();
    }

    private static void ServerGameSaveUpdate()
    {
        TutorialManager.CheckTutorialTriggers();
    }

    void Start()
    {
        // PreGame is set and then Game, so the pet is set up in BeginGame only once the Game state
        // is active.
        StateManager.Set(State.PreGame, true);
        StateManager.Set(State.Game, true);
        BeginGame();
        BackgroundMusicController.PlayBackgroundMusic(false);

        if (freshInstall)
        {
            Debug.Log("GameManager:Start - Fresh Install!");
            // Written with NoSync and checked once per Start, so the install event is sent only on
            // the first launch.
            GameSaveManager.SetBool(GAMESAVE_FRESH_INSTALL, false, true, SyncBehaviour.NoSync);
            GameAnalytics.NewInstallEvent();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            UIBase.HideCurrentUI();
    }

    void BeginGame()
    {
        // Born and the greeting run only when energy is available; the machine reset and InitPet
        // run either way.
        if (!EnergyManager.noEnergy)
        {
            MyPet.ai.Born();
            GameplayUIManager.UpdateStatus("Hi I'm Brian");
        }

        MachineManager.Reset();
        MyPet.ai.InitPet();
    }

    /* #################### HELPER FUNCTIONS #################### */

    public static void UpdateStateToDying(bool skipScreenshot)
    {
        StateManager.Set(State.Dying, true);
        // The coroutine runs on whichever GameManager the instance getter finds.
        instance.StartCoroutine(instance.ChangeStateToDeadCoroutine(skipScreenshot));
    }

    IEnumerator ChangeStateToDeadCoroutine(bool skipScreenshot)
    {
        if(!skipScreenshot)
        {
            // Five screenshots 0.15 seconds apart take about 0.75 seconds, so Dead is set about
            // 3.25 seconds after Dying, or 2.5 seconds when skipped.
            for (int i = 0; i < 5; i++)
            {
                ShareManager.TakeScreenshot(false, true, false, MyPet.ai.causeOfDeath);
                yield return new WaitForSeconds(0.15f);
            }
        }
        
        yield return new WaitForSeconds(REVIVE_DELAY_POPUP);
        StateManager.Set(State.Dead, true);
    }

    IEnumerator EndGameCoroutine()
    {
        yield return new WaitForSeconds(REVIVE_DELAY_POPUP);
        StateManager.Set(State.Revive, true);
    }

    /* #################### GETTERS / SETTERS #################### */

    public static GameManager instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GameManager>();
            return _instance;
        }
    }

    void OnDestroy()
    {
        GameSaveManager.onDownloadedServerGameSaveEvent -= ServerGameSaveUpdate;
    }
}
