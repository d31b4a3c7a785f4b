/*
 * Hygiene need for the pet, built on NeedSystem. Init shows the shower, sets the pet Dirty and
 * starts a timer that kills the pet as Filthy when it runs out. Shower hits call HygeneCheck,
 * which restarts the timer and adds points; at exactly the required amount the pet becomes Clean,
 * and CompletionCheck later grants the reward. Showering a pet that is not Dirty starts a grace
 * period that lasts longer at higher PetData.hygeneLevel, and a hit after it ends kills the pet as
 * SoakedToDeath.
 */
using System.Collections;
using UnityEngine;

public class HygeneSystem : NeedSystem
{
    private const int POINTS_PARTIAL = 1;
    private const int POINTS_COMPLETION = 10;

    /// <summary>
    /// Grace seconds: 6 from hygiene level 2, otherwise 4.
    /// </summary>
    private float showerInvulnerableTime
    {
        get { return (PetData.hygeneLevel >= 2) ? 6f : 4f; }
    }
    /// <summary>
    /// Timer seconds: 7, or 8.35 from hygiene level 1, or 8.5 from level 3.
    /// </summary>
    private float _hygeneTimer
    {
        get
        {
            if (PetData.hygeneLevel >= 3)
                return 8.5f;
            else if (PetData.hygeneLevel >= 1)
                return 8.35f;

            return 7f;
        }
    }

    /// <summary>
    /// Stays true until the grace coroutine finishes; only Reset and ResetShowerInvulnerability set
    /// it back.
    /// </summary>
    private bool _showerInvulnerable = true;
    private bool _showerRoutineRunning;

    protected override void Essentials()
    {
        title = "HygeneSystem";
    }
    public override void Reset()
    {
        base.Reset();

        _showerInvulnerable = true;
        _showerRoutineRunning = false;
        StopCoroutine("ShowerInvulnerableCoroutine");

        stateType = CurrentState.Dirty;
    }
    public override void Init()
    {
        base.Init();

        if (debugMode)
            Debug.Log("HygeneSystem :: amount of bath needed " + _requiredSatisfactionPoints);
        Shower.instance.Toggle(true);
        MyPet.ai.SetCurrentState(CurrentState.Dirty, false);

        StartNeedTimer(_hygeneTimer);
    }
    protected override void NeedTimerIsUp()
    {
        MyPet.ai.DoDie(DiagnosisType.Filthy);
    }

    public void HygeneCheck(int satisfactionPoint)
    {
        if (MyPet.ai.isPetPaused)
            return;

        if (!MyPet.ai.CheckState(CurrentState.Dirty))
        {
            // The first hit starts the grace countdown once, and later hits during the countdown
            // are ignored.
            if (_showerInvulnerable && !_showerRoutineRunning)
                StartCoroutine("ShowerInvulnerableCoroutine");
            else if (!_showerInvulnerable)
                MyPet.ai.DoDie(DiagnosisType.SoakedToDeath);
            return;
        }

        // Each hit while Dirty restarts the timer before its points are added.
        StartNeedTimer(_hygeneTimer);
        _currentSatisfactionPoints += satisfactionPoint;

        if (_currentSatisfactionPoints == _requiredSatisfactionPoints)
        {
            // Becoming Clean sends further hits to the grace branch, and the reward waits for
            // CompletionCheck.
            MyPet.ai.SetCurrentState(CurrentState.Clean, false);
            GameplayUIManager.HideBubble();
        }
        else
        {
            MyPet.ai.DoPoke();
            ScoreManager.AddScore(POINTS_PARTIAL);
        }
    }

    public void CompletionCheck()
    {
        // Runs only if this is the pet's current need, enough points were gathered and the pet is
        // alive.
        if (MyPet.ai.currentNeed != this || _currentSatisfactionPoints < _requiredSatisfactionPoints || MyPet.ai.CheckState(CurrentState.Dead))
            return;

        TutorialManager.EndTutorialByType(TutorialType.Hygene);
        MyPet.ai.DoSatisfied();
        ScoreManager.AddScore(POINTS_COMPLETION);
    }

    public void ResetShowerInvulnerability()
    {
        _showerInvulnerable = true;
        _showerRoutineRunning = false;
        StopCoroutine("ShowerInvulnerableCoroutine");
    }

    private IEnumerator ShowerInvulnerableCoroutine()
    {
        _showerRoutineRunning = true;
        yield return new WaitForSeconds(showerInvulnerableTime);
        _showerInvulnerable = false;
    }

    private static HygeneSystem _instance;
    public static HygeneSystem instance
    {
        get
        {
            if (_instance == null) { _instance = FindObjectOfType<HygeneSystem>(); }

            return _instance;
        }
    }
}
