/*
 * Drives the pet's life cycle: it picks a random need after a randomized countdown, runs that
 * need, returns to normal once satisfied, and handles death, revival, poop, growth and mood
 * display. The countdown is a coroutine that counts whole seconds only while nothing suspends it,
 * such as a pause, an imminent mutation or evolution, offline poop generation, syringe use or
 * unfinished onboarding. When the countdown ends, it asks MechanicManager for an unlocked system
 * and starts that need after the body settles. Pause requests nest through a shared static
 * counter. A death is stored in PlayerPrefs under one key, so a later InitPet call re-applies it
 * as an offline death until ClearPrefData removes it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class PetAI : InteractableObject
{
  public PetAnimationController petAnimController;
  /// <summary>
  /// Null whenever no need is active; MyPet.inNeed and MyPet's J-key check read this.
  /// </summary>
  public NeedSystem currentNeed {get; private set;}
  public DiagnosisType causeOfDeath {get; private set;}
  public CurrentState currentState {get; private set;}
  public bool isPetPaused {get; private set;}

  /// <summary>
  /// When set, InitNewNeed and SetRandomNeed do nothing, so no need is ever picked; Awake clears
  /// it, overriding any serialized value.
  /// </summary>
  public bool godMode = false;
  /// <summary>
  /// Grows by each eaten food's foodSize in DoEat.
  /// </summary>
  public int weight;
  public int numberOfTimesPetIsSatisfied;

  /// <summary>
  /// A static nesting count of pause requests, shared by every PetAI; it never drops below zero,
  /// and Reset sets it back to zero.
  /// </summary>
  public static int pauseIndex = 0;
  /// <summary>
  /// Raised with false when the pet pauses and with true when it resumes, so the argument reads as
  /// whether the pet is active.
  /// </summary>
  public static event UnityAction<bool> onTogglePausePetEvent;

  /// <summary>
  /// Its presence in PlayerPrefs marks a stored death, and its value is the DiagnosisType name.
  /// </summary>
  private const string PREF_PET_DEAD = "PetDead";
  /// <summary>
  /// True while a need countdown is pending; it blocks a second countdown and is cleared by
  /// SetRandomNeed, DoSatisfied and Reset.
  /// </summary>
  private bool _isSelectingANeed;
  /// <summary>
  /// Kept so that DoNormalState or PausePetStartNewNeed can stop the running countdown.
  /// </summary>
  private IEnumerator needCoroutine;
  private Rigidbody _myRB;

  /// <summary>
  /// The countdown state is kept in fields so ResumePetStartNewNeed can restart from the seconds
  /// already counted: the base target, the counted seconds, and the 30-second extra added while the
  /// pet moves.
  /// </summary>
  private float _deltaTargetNeedTime;
  private float _elapsedDeltaTime;
  private float _extraDecideNeedTime;

  /// <summary>
  /// When false, a soaked death skips the death animation but still applies every other death
  /// effect.
  /// </summary>
  private bool _enableSoakedAnim = true;

  private void Awake()
  {
    // The rigidbody and position belong to the parent object, not to this child.
    _myTF = transform.parent;
    _myRB = _myTF.GetComponent<Rigidbody>();
    _originalPosition = _myTF.position;
    godMode = false;
  }

  public void Born()
  {
    Reset();
    ResetPosition();
  }

  public void DoRevive()
  {
    // Only a dead pet can be revived.
    if (!CheckState(CurrentState.Dead))
    {
      return;
    }
    StateManager.Set(State.Game, true);
    BackgroundMusicController.PlayBackgroundMusic(false);
    // Keeps the x position, lifts the pet to height 14 and clears rotation and velocity before the
    // reset.
    _myTF.position = new Vector3(_myTF.position.x, 14, 0);
    _myTF.localEulerAngles = Vector3.zero;
    _myRB.velocity = Vector3.zero;
    petAnimController.DoRevive();
    // Reset must come before InitPet, because InitPet returns early while the state is Dead; if
    // the PetDead key is still stored, InitPet kills the pet again as an offline death, so the key
    // has to be cleared first.
    Reset();
    InitPet();
    MechanicManager.ResetUnlockedSystem();
  }

  public override void Reset()
  {
    pauseIndex = 0;
    _isSelectingANeed = false;
    currentNeed = null;
    petAnimController.SetAnimState(PetAnimationNames.IDLE);
    SetCurrentState(CurrentState.Normal);
    // Physics is switched back on (non-kinematic), except during offline poop generation.
    if (!ClutterManager.generatingOfflinePoop)
    {
      ToggleRigidbody(false);
    }
    GameplayUIManager.HideBubble();
    TimeManager.StartRecording();
  }

  private void ResetPosition()
  {
    _myTF.position = new Vector3(WorldManager.lastXPos, 14, 0);
  }

  /// <summary>
  /// Two pauses raise pauseIndex to 2. The first unpause leaves it at 1 and changes nothing. The
  /// second reaches 0, resumes the need timer and raises the event. Extra unpauses clamp at 0 and
  /// run the resume branch again.
  /// </summary>
  public void TogglePausePet(bool pause = true)
  {
    pauseIndex += (pause)? 1 : -1;
    if (pauseIndex < 0)
    {
      pauseIndex = 0;
    }

    if (debugMode)
    {
      Debug.Log(string.Format("TogglePausePet {0}", pause));
    }

    // The counter still changes while the pet is dead, but no timer or event is touched.
    if (currentState == CurrentState.Dead)
    {
      return;
    }

    // The countdown coroutine is not stopped here; it polls isPetPaused and stops counting on its
    // own.
    if (pause && pauseIndex > 0)
    {
      if (currentNeed != null)
      {
        currentNeed.PauseNeedTimer();
      }
      isPetPaused = true;
      if (onTogglePausePetEvent != null)
      {
        onTogglePausePetEvent(false);
      }
    }
    else if (!pause && pauseIndex <= 0)
    {
      if (currentNeed != null)
      {
        currentNeed.ResumeNeedTimer();
      }
      isPetPaused = false;
      if (onTogglePausePetEvent != null)
      {
        onTogglePausePetEvent(true);
      }
    }
  }

  /// <summary>
  /// Draggable makes the body kinematic with no gravity; not draggable restores physics and
  /// gravity. Rotation is zeroed in both cases.
  /// </summary>
  public void ToggleDraggable(bool draggable = true)
  {
    _myTF.localEulerAngles = Vector3.zero;
    ToggleRigidbody(draggable);
    _myRB.useGravity = !draggable;
  }

  /// <summary>
  /// The argument is written to isKinematic, so true stops physics from driving the body; Die
  /// passes true and Reset passes false.
  /// </summary>
  public void ToggleRigidbody(bool enable = true)
  {
    if (_myRB != null)
    {
      _myRB.isKinematic = enable;
    }
  }

  public void InitPet()
  {
    // Checks run in order: an already pending countdown wins, then a stored death, which is
    // replayed as an offline death. Enum.Parse throws if the stored name is not a DiagnosisType
    // member.
    if (_isSelectingANeed)
    {
      return;
    }
    if (PlayerPrefs.HasKey(PREF_PET_DEAD))
    {
      DoDie((DiagnosisType)System.Enum.Parse(typeof(DiagnosisType), PlayerPrefs.GetString(PREF_PET_DEAD)), true);
      return;
    }
    // No need starts during offline poop generation or while the pet is dead.
    if (ClutterManager.generatingOfflinePoop || currentState == CurrentState.Dead)
    {
      return;
    }
    InitNewNeed();
  }

  private void InitNewNeed()
  {
    if (_isSelectingANeed || godMode)
    {
      return;
    }
    // Draws a base wait of 5 to 8 seconds before a need is picked.
    _deltaTargetNeedTime = Random.Range(5f, 8f);
    needCoroutine = SetRandomNeedCoroutine(_deltaTargetNeedTime);
    StartCoroutine(needCoroutine);
  }

  private IEnumerator SetRandomNeedCoroutine(float tgtTime, float elapsedTime = 0)
  {
    _isSelectingANeed = true;
    _deltaTargetNeedTime = tgtTime;
    _elapsedDeltaTime = elapsedTime;
    // With a base of 6.4, a still pet and cycleCount 2, the target is 6.4 + 0 + 10 = 16.4. Under
    // the <= test, elapsed must reach 17, so about 17 counted seconds pass, plus any suspended
    // time.
    float targetTime = _deltaTargetNeedTime + _extraDecideNeedTime + (MechanicManager.cycleCount * 5);

    while (_elapsedDeltaTime <= targetTime)
    {
      yield return new WaitForSeconds(1);
      // Recomputed each tick, so the 30-second extra applies only while the pet is moving and
      // drops again once it stops.
      _extraDecideNeedTime = (MyPet.petMovement.isMoving)? 30 : 0;
      targetTime = _deltaTargetNeedTime + _extraDecideNeedTime + (MechanicManager.cycleCount * 5);

      // A second counts only when nothing suspends the countdown; the tutorial clause reduces to
      // all tutorials being done or the handbook being fully viewed.
      if (!isPetPaused && !MutationManager.imminentMutation && !LevelManager.imminentEvolution 
        && !ClutterManager.generatingOfflinePoop && !SyringeMechanic.isInUse && ((TutorialManager.areAllTutorialsCompleted == false && HandBookManager.hasViewedAllContents == true) || TutorialManager.areAllTutorialsCompleted))
      {
        _elapsedDeltaTime++;
      }
      else
      {
        // This condition is the negation of the test above, so the loop polls every 0.15 s until
        // every blocker clears, and that tick adds no second.
        while (isPetPaused || MutationManager.imminentMutation || LevelManager.imminentEvolution || ClutterManager.generatingOfflinePoop 
          || SyringeMechanic.isInUse || (TutorialManager.areAllTutorialsCompleted == false && HandBookManager.hasViewedAllContents == false))
        {
          yield return new WaitForSeconds(0.15f);
          NeedSuspensionDebug();
        }
      }
      if (debugMode)
      {
        Debug.Log(string.Format("Deciding Need elapsedTime:{0} targetTime:{1}", _elapsedDeltaTime, targetTime));
      }
    }
    SetRandomNeed();
  }

  private void NeedSuspensionDebug()
  {
    // Logs nothing unless debugMode is set; the reasons are appended in a fixed order.
    if (!debugMode)
    {
      return;
    }

    string str = "Suspending need due to ";
    str += (isPetPaused)? "PetPause:" + isPetPaused : string.Empty;
    str += (MutationManager.imminentMutation)? "Imminent Mutation:" + MutationManager.imminentMutation : string.Empty;
    str += (LevelManager.imminentEvolution)? "Imminent Evolution:" + LevelManager.imminentEvolution : string.Empty;
    str += (!TutorialManager.areAllTutorialsCompleted)? "Tutorial Incomplete" : string.Empty;
    str += (!HandBookManager.hasViewedAllContents)? "Haven't read Handbook" : string.Empty;
    str += (SyringeMechanic.isInUse)? "Syringe On" : string.Empty;
    Debug.Log(str);
  }

  private void PausePetStartNewNeed()
  {
    // Does nothing unless a countdown is pending; the counted seconds stay in the fields after the
    // stop.
    if (!_isSelectingANeed || godMode)
    {
      return;
    }
    if (debugMode)
    {
      Debug.Log(name + " PausePetStartNewNeed elapsed time " + _elapsedDeltaTime);
    }
    if (needCoroutine != null)
    {
      StopCoroutine(needCoroutine);
    }
  }

  private void ResumePetStartNewNeed()
  {
    if (!_isSelectingANeed || godMode)
    {
      return;
    }
    if (debugMode)
    {
      Debug.Log(name + " ResumePetStartNewNeed elapsed time " + _elapsedDeltaTime);
    }
    // Continues from the saved base target and counted seconds rather than drawing a new random
    // target.
    needCoroutine = SetRandomNeedCoroutine(_deltaTargetNeedTime, _elapsedDeltaTime);
    StartCoroutine(needCoroutine);
  }

  private void SetRandomNeed()
  {
    // An existing need or god mode leaves everything unchanged.
    if (godMode || currentNeed != null)
    {
      return;
    }
    _isSelectingANeed = false;
    currentNeed = MechanicManager.GetRandomSystemFromUnlocked();
    // With no need returned, the selection flag is already cleared but no new countdown starts, so
    // the pet stays without a need until another call starts one.
    if (currentNeed == null)
    {
      if (debugMode)
      {
        Debug.Log("PetAI :: SetRandomNeed -- No Random need was generated :: Check MechanicManager.getRandomSystemFromUnlocked()");
      }
      return;
    }
    // Movement stops first so the settle check in InitNeedCoroutine can pass.
    MyPet.petMovement.ToggleMove(false);
    StartCoroutine(InitNeedCoroutine());
  }

  private IEnumerator InitNeedCoroutine()
  {
    // Needs five 0.15-second samples with speed at most 1 and the pet unpaused. The count never
    // resets, so the samples need not be consecutive and the wait is at least 0.75 s.
    int stableCount = 0;
    while (stableCount < 5)
    {
      yield return new WaitForSeconds(0.15f);
      if (MyPet.rb.velocity.magnitude <= 1 && isPetPaused == false)
      {
        stableCount++;
      }
    }
    // The need may have been cleared during the wait, for example by DoNormalState.
    if (currentNeed != null)
    {
      currentNeed.Init();
    }
  }

  public void DoSatisfied()
  {
    if (CheckState(CurrentState.Dead))
    {
      return;
    }

    BackgroundMusicController.PlayAudio(21);

    // Cleared before DoNormalState so that its InitNewNeed call is not blocked by the pending
    // flag.
    _isSelectingANeed = false;
    DoNormalState();
    StartCoroutine(petAnimController.DoNormalCoroutine());
  }

  public void DoNormalState()
  {
    // Ends the countdown, stops and drops the current need, then starts a fresh countdown.
    if (needCoroutine != null)
    {
      StopCoroutine(needCoroutine);
    }
    DoNormal();
    SetCurrentState(CurrentState.Normal);
    if (currentNeed != null)
    {
      currentNeed.StopRunning();
      currentNeed = null;
    }
    GameplayUIManager.HideBubble();
    InitNewNeed();
  }

  private IEnumerator DoNormalCoroutine()
  {
    yield return new WaitForSeconds(2);
    petAnimController.SetAnimState(PetAnimationNames.IDLE);
  }

  public void Die(int dieInt)
  {
    // Freezes physics by making the body kinematic before switching the state to Dead.
    TimeManager.StopRecording();
    ToggleRigidbody(true);
    SetCurrentState(CurrentState.Dead);
    BackgroundMusicController.PlayBackgroundMusic(true);

    if(dieInt == PetAnimationNames.DIE_SOAKED)
    {
      if (_enableSoakedAnim)
      {
        petAnimController.Die(dieInt);
      }
    }
    else
    {
      petAnimController.Die(dieInt);
    }

    // Stops every coroutine started from this component, including any need countdown, settle wait
    // and return-to-normal coroutine.
    StopAllCoroutines();
  }

  public void GetBigger()
  {
    petAnimController.SetAnimState(PetAnimationNames.GROW);
    petAnimController.SetActionState(PetAnimationNames.ACTION_EAT);
    // Each call adds 0.05 on every axis, so a scale of 1 becomes 1.05.
    _myTF.localScale += Vector3.one * 0.05f;
  }

  public void GetBigger(float amount)
  {
    _myTF.localScale += Vector3.one * amount;
  }

  public void SetScale(Vector3 scale)
  {
    _myTF.localScale = scale;
  }

  public Vector3 getScale
  {
    get
    {
      return _myTF.localScale;
    }
  }

  public void DoRandomPoop()
  {
    if (CheckState(CurrentState.Dead))
    {
      return;
    }

    string poopType = string.Empty;
    // The golden poop chance is 10%, doubled to 20% while double output is on; otherwise the poop
    // is plain.
    float goldenPoopChance = 0.1f * ((ClutterManager.isDoubleOutput)? 2 : 1);
    if (Random.value <= goldenPoopChance)
    {
      poopType = "GoldenPoop";
    }
    else
    {
      poopType = "Poop";
    }
    DoPoop(poopType);
  }

  public void DoPoop(string poopName="Poop")
  {
    petAnimController.SetActionState(PetAnimationNames.ACTION_POOP);

    Vector3 force = Vector3.zero;
    // Random.Range with ints excludes the upper bound, so this picks left or right with equal
    // odds.
    if (Random.Range(0, 2) == 1)
    {
      force = new Vector3(0.5f, 1, 0);
    }
    else
    {
      force = new Vector3(-0.5f, 1, 0);
    }

    // The name selects a prefab under Resources/Prefabs/Poop; a name with no prefab makes Load
    // return null and Instantiate throw.
    GameObject go = Instantiate(Resources.Load("Prefabs/Poop/" + poopName)) as GameObject;
    go.transform.position = _myTF.position;
    go.GetComponent<Rigidbody>().AddForce(force * 300.0f);

    BackgroundMusicController.PlayRandom(new int[]{13, 9});

    // A small (1.5, 1.5, 0) impulse nudges the pet as it poops.
    MyPet.rb.AddForce((new Vector3(0.5f, 0.5f, 0)) * 3, ForceMode.Impulse);
  }

  public void DoEat(Food food)
  {
    weight += food.foodSize;
    food.Despawn();
    petAnimController.SetActionState(PetAnimationNames.ACTION_EAT);
  }

  public void DoDie(DiagnosisType diagnosis, bool fromOffline=false)
  {
    // Only the first cause of death counts; later calls return here.
    if (currentState == CurrentState.Dead)
    {
      return;
    }
    // A live death picks an animation by cause and updates the handbook for some causes; an
    // offline death uses the offline animation and updates no handbook entry.
    if (fromOffline == false)
    {
      switch (diagnosis)
      {
        // Starvation, Overpoke, Boredom and any unlisted cause share the hungry death animation.
        case DiagnosisType.Starvation:
          Die(PetAnimationNames.DIE_HUNGRY);
          HandBookManager.UpdateHandbook(HandbookContentType.Starvation);
          break;

        case DiagnosisType.Bloated:
          Die(PetAnimationNames.DIE_EAT);
          break;
        
        case DiagnosisType.ImbalanceDiet:
        case DiagnosisType.ExperimentalDrug:
          Die(PetAnimationNames.DIE_EAT);
          break;

        case DiagnosisType.Concussion:
          HandBookManager.UpdateHandbook(HandbookContentType.HitTop);
          Die(PetAnimationNames.DIE_CONCUSSION);
          break;

        case DiagnosisType.SleepDeprivation:
          Die(PetAnimationNames.DIE_SLEEP);
          break;

        case DiagnosisType.SoakedToDeath:
          Die(PetAnimationNames.DIE_SOAKED);
          break;

        case DiagnosisType.VitaminDeficiency:
          HandBookManager.UpdateHandbook(HandbookContentType.Sick);
          Die(PetAnimationNames.DIE_VIT_DEF);
          break;

        case DiagnosisType.Insomnia:
          HandBookManager.UpdateHandbook(HandbookContentType.Insomnia);
          Die(PetAnimationNames.DIE_INSOMNIA);
          break;

        case DiagnosisType.Overpoke:
          Die(PetAnimationNames.DIE_HUNGRY);
          HandBookManager.UpdateHandbook(HandbookContentType.Overpoke);
          break;

        case DiagnosisType.Boredom:
          Die(PetAnimationNames.DIE_HUNGRY);
          HandBookManager.UpdateHandbook(HandbookContentType.Bored);
          break;

        case DiagnosisType.Filthy:
          Die(PetAnimationNames.DIE_FILTHY);
          HandBookManager.UpdateHandbook(HandbookContentType.Shower);       
          break;

        default:
          Die(PetAnimationNames.DIE_HUNGRY);
          break;
      }
    }
    else
    {
      Die(PetAnimationNames.DIE_OFFLINE);
    }

    // The key is written only when absent, so a death replayed from InitPet reports alreadyDead as
    // true and keeps the stored cause.
    bool alreadyDead = false;
    if (PlayerPrefs.HasKey(PREF_PET_DEAD))
    {
      alreadyDead = true;
    }
    else
    {
      PlayerPrefs.SetString(PREF_PET_DEAD, diagnosis.ToString());
    }
    // Set even for a replayed death, from the diagnosis parsed out of PlayerPrefs.
    causeOfDeath = diagnosis;
    GameManager.UpdateStateToDying(alreadyDead);
  }

  public void ClearPrefData()
  {
    // Without this, the next InitPet call kills the pet again as an offline death.
    PlayerPrefs.DeleteKey(PREF_PET_DEAD);
  }
  //END OF DEATH STATES 

  public void DoNormal()
  {
    GameplayUIManager.HideBubble();
    petAnimController.SetAnimState(PetAnimationNames.IDLE);
  }

  public void DoAfraid(bool abrupt=false)
  {
    SetCurrentState(CurrentState.Afraid, abrupt);
  }

  public void DoTired()
  {
    SetCurrentState(CurrentState.Tired);
  }

  public void DoSleep()
  {
    SetCurrentState(CurrentState.Asleep);
  }
   
  public void DoWakeUp()
  {
    SetCurrentState(CurrentState.Awakening);
  }

  public void DoPoke()
  {
    petAnimController.DoPoke();
    BackgroundMusicController.PlayRandom(new int[]{8, 20});
  }

  public bool CheckState(CurrentState whatstate)
  {
    return whatstate == currentState;
  }

  public void DoLevelUp(int lvl, bool fromLoad=false)
  {
    petAnimController.DoLevelUp(lvl, fromLoad);
  }

  public void SetCurrentState(CurrentState newState, bool abrupt=false)
  {
    // The state is stored before the switch; Normal, Dead and any unlisted state go straight to
    // the emotion step.
    currentState = newState;
    switch (currentState)
    {
      case CurrentState.Awakening:
        petAnimController.SetAnimState(PetAnimationNames.STANDBY_NORMAL);
        GameplayUIManager.UpdateStatus("Awakening");
      break;

      case CurrentState.Tired:
        GameplayUIManager.UpdateStatus("Tired");
        petAnimController.SetAnimState(PetAnimationNames.STANDBY_NORMAL);
      break;

      case CurrentState.Asleep:
        GameplayUIManager.UpdateStatus("Asleep");
        petAnimController.SetAnimState(PetAnimationNames.SLEEP);
      break;

      case CurrentState.Afraid:
        GameplayUIManager.UpdateStatus("Afraid");
        petAnimController.SetAnimState(PetAnimationNames.ANIM_AFRAID);
      break;

      case CurrentState.Hungry:
        petAnimController.SetAnimState(PetAnimationNames.STANDBY_HUNGRY);
        GameplayUIManager.UpdateStatus("HUNGRY");
      break;

      case CurrentState.Bored:
        petAnimController.SetAnimState(PetAnimationNames.ACTION_BORED);
        GameplayUIManager.UpdateStatus("Bored");
      break;

      // Ecstatic and Clean set an action state and leave the current anim state as it was.
      case CurrentState.Estatic:
        petAnimController.SetActionState(PetAnimationNames.ACTION_SMILE);
        GameplayUIManager.UpdateStatus("Ecstatic");
      break;

      case CurrentState.Dirty:
        petAnimController.SetAnimState(PetAnimationNames.STANDBY_HUNGRY);
        GameplayUIManager.UpdateStatus("Dirty");
      break;

      case CurrentState.Clean:
        petAnimController.SetActionState(PetAnimationNames.ACTION_SMILE);
        GameplayUIManager.UpdateStatus("Clean");
      break;

      case CurrentState.Sick:
        GameplayUIManager.UpdateStatus("Sick");
        petAnimController.SetAnimState(PetAnimationNames.STANDBY_SICK);
      break;

      case CurrentState.Normal:
      break;
    }

    // An abrupt change skips the emotion update and starts the animation controller's
    // return-to-normal coroutine instead.
    if (abrupt)
    {
      StartCoroutine(petAnimController.DoNormalCoroutine());
    }
    else
    {
      GameplayUIManager.UpdateEmotion(newState);
    }
  }

  public void StopTime()
  {
    // WaitForSeconds runs on scaled time, so at 0 the need countdown and the settle wait stop
    // advancing.
    Time.timeScale = 0;
  }

  public void SlowTime()
  {
    // At 0.02, one counted countdown second takes 50 real seconds.
    Time.timeScale = 0.02f;
  }

  public void NormalTime()
  {
    Time.timeScale = 1;
  }

  public Vector3 getPosition
  {
    get
    {
      return _myTF.position;
    }
  }
}
