/*
 * Keeps the pet's attached mutations and its timed mutation seeds in static lists, and mirrors
 * both into PlayerPrefs under indexed keys. Load starts a coroutine that rebuilds saved mutations
 * and then saved seeds, one every 0.3 seconds, with start and finish events around it. While the
 * component is enabled, a once-a-second tick checks every seed. A seed finishes when its remaining
 * time reaches zero during the Game state, or early when the player pays its coin cost. Finishing
 * turns the seed's data into a Mutation, drops the seed, raises OnMutationComplete and rewrites
 * the saved seeds, while counts from the lists and the pet level limit how many mutations and
 * seeds are allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MutationManager : MonoBehaviour
{
    public delegate void ActionDelegate();
    public delegate void MutationCompletionDelegate(MutationSeedData mutationSeedData);
    public delegate void UpdateMutationDelegate(MutationSeedData mutationSeedData, TimeSpan timeSpan);

    public static event UpdateMutationDelegate OnAddNewMutation;
    public static event UpdateMutationDelegate OnUpdateMutation;
    public static event MutationCompletionDelegate OnMutationComplete;
    public static event ActionDelegate OnFinishLoading;
    public static event ActionDelegate OnStartLoading;

    private const string PREF_APPLIED_MUTATION_COUNT = "AppliedMutationCount";
    /// <summary>
    /// Each entry is stored under its prefix followed by the list index (Mutation0, Mutation1, and
    /// so on), and the total goes in the matching count key. Loading reads only indices below that
    /// count, so leftover keys past it are ignored.
    /// </summary>
    private const string PREF_MUTATION_SEED = "MutationSeed";
    private const string PREF_MUTATION_SEED_COUNT = "MutationSeedCount";
    private const string PREF_MUTATION = "Mutation";
    private const string PREF_MUTATION_COUNT = "MutationCount";
    /// <summary>
    /// Set to _mutations.Count in WriteAll and reset to zero by ClearData and RemoveAll; other list
    /// changes do not touch it until the next WriteAll.
    /// </summary>
    public static int mutationCount = 0;
    public static bool areAllMutationSameSpecies = true;

    /// <summary>
    /// The static lists outlive any single component. _limbs only grows through AddLimb and is
    /// emptied by ClearData.
    /// </summary>
    private static List<Limb> _limbs = new List<Limb>();
    private static List<Mutation> _mutations = new List<Mutation>();
    private static List<MutationSeed> _mutationSeeds = new List<MutationSeed>();
    [SerializeField] private Transform bloodFountain;

    public static int maxMutation
    {
        get {
            // Level 1 or below allows 2; otherwise the limit is 2 + 6 × level, so level 2 gives 14
            // and level 3 gives 20.
            if (LevelManager.petLevel <= 1)
            {
                return 2;
            }
            return 2 + (LevelManager.petLevel * 6);
        }
    }

    public static int appliedMutationCount
    {
        // Every read and write goes straight through PlayerPrefs, so the value persists with no
        // cached copy.
        get {return PlayerPrefs.GetInt(PREF_APPLIED_MUTATION_COUNT, 0);}
        set {PlayerPrefs.SetInt(PREF_APPLIED_MUTATION_COUNT, value);}
    }

    private static MutationManager _instance;

    public static MutationManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up lazily on first use. This stays null if no MutationManager exists in
                // the scene.
                _instance = FindObjectOfType<MutationManager>();
            }
            return _instance;
        }
    }

    public static int mutationSeedCount 
    {
        get { return _mutationSeeds.Count; }
    }
    
    /// <summary>
    /// Not saved to prefs. AddMutation raises it, and RemoveMutation lowers it with a floor of
    /// zero.
    /// </summary>
    public static int headMutationCount
    {
        get; private set;
    } 
    public static bool mutatable
    {
        // Pending seeds count against the limit too. At level 1, one mutation plus no seeds gives
        // 1 < 2 (true), but one plus one gives 2 (false).
        get { return (mutationCount + mutationSeedCount) < maxMutation; }
    }
    public static bool hasReachedMaxMutationSeed
    {
        get{ return mutationSeedCount >= currentMaxMutationSeed; }
    }

    public static int currentMaxMutationSeed
    {
        get 
        { return (LevelManager.petLevel == 1) ? 1 : (LevelManager.petLevel  == 2) ? 2 : 3; }
    }

    public static int GetBodyPartRarityCount(MutationType mutationType, Rarity rarity)
    {
        int count = 0;
        for (int i = 0; i < _mutations.Count; i++)
        {
            Mutation mutation = _mutations[i];
            // Rarity is not stored on the Mutation itself, so each entry is looked up in
            // MutationDatabase by name.
            if (mutation.mutationType == mutationType && MutationDatabase.GetMutationByName(mutation.mutationName).mutationRarity == rarity)
            {
                count++;
            }
        }
        return count;
    }
    public static int getLimbMutationCount
    {
        get
        {
            // Starts at 1 rather than 0, so no limb mutations returns 1 and two limb mutations
            // returns 3.
            int limbCount = 1;
            foreach (Mutation mutation in _mutations)
            {
                if (mutation.mutationType == MutationType.Limb)
                {
                    limbCount++;
                }
            }
            return limbCount;
        }
    }    

    public static int getMutationCount
    {
        get
        {
            return _mutations.Count;
        }
    }
    
    /// <summary>
    /// Cleared at the start of every tick, then set if any seed has 10 seconds or less left,
    /// overdue ones included.
    /// </summary>
    public static bool imminentMutation{
        get; private set;
    }

    public static void Load()
    {
        instance.StartCoroutine(instance.GrowingBody());
    }

    /// <summary>
    /// Rebuilds saved mutations first, then seeds, so seeds attach to a body that already has its
    /// parts.
    /// </summary>
    IEnumerator GrowingBody()
    {
        if(OnStartLoading != null)
        {
            OnStartLoading();
        }
        int fullMutationCount = PlayerPrefs.GetInt(PREF_MUTATION_COUNT, 0);
        for (int i = 0; i < fullMutationCount; i++)
        {
            // Freezes the rigidbody while parts attach. This is set only inside the first loop, so
            // with no saved mutations the body is never frozen, though it is still unfrozen below.
            MyPet.rb.isKinematic = true;
            string data = PlayerPrefs.GetString(PREF_MUTATION + i);
            Mutation m = new Mutation(data);
            Limb.InstantiateMutation(m);
            // Spacing makes load time about 0.3 × (mutations + seeds) + 0.5 seconds; for example,
            // 4 mutations and 1 seed take 2.0 s.
            yield return new WaitForSeconds(0.3f);
        }
        int mSeedCount = PlayerPrefs.GetInt(PREF_MUTATION_SEED_COUNT, 0);
        for (int i = 0; i < mSeedCount; i++)
        {
            string rawData = PlayerPrefs.GetString(PREF_MUTATION_SEED + i);
            Debug.Log(rawData);
            MutationSeedData mutationSeedData = new MutationSeedData (rawData);
            Limb.InstantiateMutation(mutationSeedData);
            yield return new WaitForSeconds(0.3f);
        }
        MyPet.rb.isKinematic = false;

        MyPet.petMovement.Reset();

        yield return new WaitForSeconds(0.5f);
        if(OnFinishLoading != null)
        {
            OnFinishLoading();
        }
    }

    /// <summary>
    /// Seeds only tick and notifications only get scheduled while a component is enabled; OnDisable
    /// removes both handlers.
    /// </summary>
    void OnEnable ()
    {
        NotificationLocalManager.scheduleNotificationsEvent += ScheduleNotification;
        TimeManager.everySecondUpdate += UpdateMutationSeeds;
    }
    
    /// <summary>
    /// For mutations, only the count key is deleted. The indexed strings stay, but Load reads none
    /// because the count falls back to 0.
    /// </summary>
    public static void ClearData()
    {
        _limbs.Clear();  
        appliedMutationCount = 0;
        _mutations.Clear();

        ClearAllMutationSeed();  

        if (PlayerPrefs.HasKey(PREF_MUTATION_COUNT))
        {
            PlayerPrefs.DeleteKey(PREF_MUTATION_COUNT);
        }
        mutationCount = 0;
        headMutationCount = 0;
    }

    /// <summary>
    /// RemoveMutation is by list equality. WriteAll then rewrites the shorter list, and the old
    /// last key stays past the new count.
    /// </summary>
    public static void RemoveMutation(Mutation mutation)
    {
        _mutations.Remove(mutation);
        if(mutation.mutationType == MutationType.Head)
        {
            headMutationCount--;
            if(headMutationCount < 0)
            {
                headMutationCount = 0;
            }
        }
        WriteAll();
    }

    /// <summary>
    /// Rewrites every index from 0, then updates mutationCount and the poop limit, which therefore
    /// follow each add or remove.
    /// </summary>
    static void WriteAll()
    {
        // write all
        for (int i = 0; i < _mutations.Count; i++)
        {
            PlayerPrefs.SetString(PREF_MUTATION + i, _mutations[i].ToString());
        }
        mutationCount = _mutations.Count;
        PlayerPrefs.SetInt(PREF_MUTATION_COUNT, mutationCount);
        ClutterManager.UpdateMaxPoop();
    }

    public static void AddLimb(Limb limb)
    {
        _limbs.Add(limb);
    }

    /// <summary>
    /// Saves before zooming, because the zoom reads the mutationCount that WriteAll has just
    /// updated.
    /// </summary>
    public static void AddMutation(Mutation m)
    {
        _mutations.Add(m);

        MyPet.mutationRoot.PlayMutationParticle();
        
        // Add to prefs list 
        WriteAll();
        if(CameraZoom.instance != null)
        {
            // Integer division steps the zoom every six mutations: 5 gives 9, 6 gives 10, and 12
            // gives 11.
            CameraZoom.instance.ChangeZoom(9 + (mutationCount / 6));
        }
        switch (m.mutationType)
        {
            // Only head, leg and wing update the handbook here; limb handbook updates happen in
            // FinishMutationSeed.
            case MutationType.Head:
                headMutationCount++;  
                HandBookManager.UpdateHandbook(HandbookContentType.Head);
                break;
            case MutationType.Leg:
                HandBookManager.UpdateHandbook(HandbookContentType.Leg);
                break;
            case MutationType.Wing:
                HandBookManager.UpdateHandbook(HandbookContentType.Wing);
                break;
            default:
                break;
        }

    }


    /// <summary>
    /// Detaches visuals only, and leaves _mutations and _mutationSeeds unchanged. If any seed
    /// exists, its last one is taken off every limb that holds it; otherwise the last mutation is
    /// taken off.
    /// </summary>
    public static void RemoveLastMutation()
    {
        foreach(Limb limb in _limbs)
        {
            if(_mutationSeeds.Count > 0)
            {
                MutationSeed lastAddedMuationSeed = _mutationSeeds[_mutationSeeds.Count -1];
                if(limb.IsAttached(lastAddedMuationSeed.mutationSeedData))
                {
                    limb.DetachMutation(lastAddedMuationSeed.mutationSeedData);
                }
            }
            else if(_mutations.Count > 0)
            {
                Mutation lastAttachedMutation = _mutations[_mutations.Count -1];
                if(limb.IsAttached(lastAttachedMutation))
                {
                    limb.DetachMutation(lastAttachedMutation);
                }
            }
        }
    }

    public static void AddMutationSeed(MutationSeed mutationSeed)
    {
        _mutationSeeds.Add(mutationSeed);
        MutationSeedData mutationSeedData = mutationSeed.mutationSeedData;
        // Remaining time is mutationTime minus UnbiasedTime's now, and it is negative once that
        // moment has passed.
        TimeSpan timeSpan = TimeSpan.FromSeconds ((mutationSeedData.mutationTime - UnbiasedTime.Instance.Now()).TotalSeconds);

        if (OnAddNewMutation != null)
        {
            OnAddNewMutation(mutationSeedData, timeSpan);
        }
        WriteAllMutationSeed();

        // When mutation notifications are off, the prompt appears each time a seed is added.
        if (NotificationLocalManager.isNotificationMutationLocalEnabled)
        {
            return;
        }
        
        UIMessageBox.NotificationMessageBox
        (
            "Would you like to receive a reminder when your pet's mutation is completed?",
            OptionsManager.ToggleMutationNotification
        );
    }

    void UpdateMutationSeeds()
    {
        imminentMutation = false;
        if(_mutationSeeds.Count <= 0)
        {
            return;
        }
        // Runs from the end because finishing a seed removes it from the list; removing index i
        // leaves the lower, unvisited indices in place.
        for (int i = _mutationSeeds.Count-1; i >= 0; i--)
        {
            MutationSeed mutationSeed = _mutationSeeds[i];
            CheckMutationSeed(mutationSeed);
        }
    }

    void CheckMutationSeed(MutationSeed mutationSeed)
    {
        MutationSeedData mutationSeedData = mutationSeed.mutationSeedData;
        TimeSpan timeSpan = TimeSpan.FromSeconds ((mutationSeedData.mutationTime - UnbiasedTime.Instance.Now()).TotalSeconds);
        if(timeSpan.TotalSeconds <= 10)
        {
            imminentMutation = true;
        }
        // Overdue seeds outside the Game state are not finished; instead they get OnUpdateMutation
        // each second with a negative span until the state changes.
        if (timeSpan.TotalSeconds <= 0 && StateManager.Compare(State.Game))
        {
            FinishMutationSeed(mutationSeed);
        }
        else
        {
            if (OnUpdateMutation != null)
            {
                OnUpdateMutation(mutationSeedData, timeSpan);
            }
        }
    }

    /// <summary>
    /// The price is mutationCostValue coins. If the player cannot afford it, a message box is shown
    /// and nothing is spent.
    /// </summary>
    public static void BuyFinishMutationSeed (MutationSeedData mutationSeedData)
    {
        // A seed that finished or was lost while the player confirmed costs nothing.
        if (GetMutationSeed(mutationSeedData) == null)
        {
            return;
        }
        // The check comes before CheckCost, so a missing seed never opens the not-enough-money
        // box.
        Cost c = new Cost(CurrencyType.Coin, mutationSeedData.mutationCostValue);
        if (!MoneyManager.CheckCost(c))
        {
            UIMessageBox.NotEnoughMoneyMessageBox(c, null, null);
            return;
        }
        MoneyManager.SpendCurrency(c);
        MutationSeed m = GetMutationSeed(mutationSeedData);
        FinishMutationSeed(m);
    }

    static void FinishMutationSeed(MutationSeed mutationSeed)
    {
        // BuyFinishMutationSeed makes the same check before it charges coins.
        if(mutationSeed == null)
        {
            return;
        }
        // Every finished seed counts toward the general achievement, and each known type also
        // reports its own.
        GameCenterPlayGamesManager.ReportAchievements(AchievementName.Mutations,1);
        if(mutationSeed.mutationSeedData.mutationType == MutationType.Limb) 
        {
            HandBookManager.UpdateHandbook(HandbookContentType.Limb);
            GameCenterPlayGamesManager.ReportAchievements(AchievementName.LimbMutations,1);
        } 
        else if (mutationSeed.mutationSeedData.mutationType == MutationType.Wing) 
        {
            GameCenterPlayGamesManager.ReportAchievements(AchievementName.WingMutations,1);
        } 
        else if (mutationSeed.mutationSeedData.mutationType == MutationType.Leg) 
        {
            GameCenterPlayGamesManager.ReportAchievements(AchievementName.LegMutations,1);
        } 
        else if (mutationSeed.mutationSeedData.mutationType == MutationType.Head) 
        {
            GameCenterPlayGamesManager.ReportAchievements(AchievementName.HeadMutations,1);
        } 
        // The new Mutation is built from the seed's data before the seed is dropped from Limb's
        // data list and from this list.
        Limb.InstantiateMutation(new Mutation (mutationSeed.mutationSeedData));
        Limb.RemoveMutationSeedToDataList(mutationSeed.mutationSeedData);
        _mutationSeeds.Remove(mutationSeed);

        if (OnMutationComplete != null)
        {
            OnMutationComplete(mutationSeed.mutationSeedData);
        }

        // Listeners get the data before the seed object goes. Unity's Destroy takes effect at the
        // end of the frame.
        Destroy(mutationSeed.gameObject);

        appliedMutationCount++;

        AlbumManager.MutationSreenShotCheck();

        // Saves the shortened seed list; the stale highest-index key stays but is past the new
        // count.
        WriteAllMutationSeed();

    }

    /// <summary>
    /// Raises OnMutationComplete just as a real finish does, but creates no mutation, destroys no
    /// object and leaves appliedMutationCount unchanged.
    /// </summary>
    public static void RemoveMutationSeed(MutationSeedData mutationSeedData)
    {
        MutationSeed m = GetMutationSeed(mutationSeedData);
        if(m == null)
        {
            return;
        }


        if(OnMutationComplete != null)
        {
            OnMutationComplete(mutationSeedData);
        }
        _mutationSeeds.Remove(m);
        WriteAllMutationSeed();
        
    }

    static void WriteAllMutationSeed()
    {
        for (int i = 0; i < mutationSeedCount; i++)
        {
            MutationSeedData ms = _mutationSeeds[i].mutationSeedData;
            PlayerPrefs.SetString(PREF_MUTATION_SEED + i, ms.ToString());
        }
        PlayerPrefs.SetInt(PREF_MUTATION_SEED_COUNT, mutationSeedCount);
    }

    static void ClearAllMutationSeed()
    {
        _mutationSeeds.Clear();
        // Deletes seed keys at indices 0 to 19. The count key is removed too, so Load reads no
        // seeds either way.
        for (int i = 0; i < 20; i++)
        {
            if(PlayerPrefs.HasKey(PREF_MUTATION_SEED + i))
            {
                PlayerPrefs.DeleteKey(PREF_MUTATION_SEED + i);
            }
        }
        PlayerPrefs.DeleteKey(PREF_MUTATION_SEED_COUNT);
    }

    public static MutationSeed GetMutationSeed(MutationSeedData mutationSeedData)
    {
        foreach(MutationSeed m in _mutationSeeds)
        {
            // Uses ==, so matching depends on how MutationSeedData defines equality. Returns the
            // first match, or null.
            if(m.mutationSeedData == mutationSeedData)
            {
                return m;
            }
        }
        return null;
    }

    void ScheduleNotification()
    {
        if(!NotificationLocalManager.isNotificationMutationLocalEnabled)
        {
            return;
        }

        foreach(MutationSeed m in _mutationSeeds)
        {
            MutationSeedData md = m.mutationSeedData;
            TimeSpan timeSpan = TimeSpan.FromSeconds ((md.mutationTime - UnbiasedTime.Instance.Now()).TotalSeconds);

            // Seeds with under an hour left get no notification; for example, 90 minutes left is
            // scheduled and 50 minutes is skipped.
            if (timeSpan.TotalHours < 1)
            {
                continue;
            }

            // The remaining time comes from UnbiasedTime, but the fire time is added to the
            // device's local DateTime.Now.
            DateTime time = DateTime.Now.AddSeconds(timeSpan.TotalSeconds);

            NotificationLocalManager.ScheduleFixedTimeNotifications("Mutation Complete", 
            string.Format("Mutation complete {0}",   md.mutationName), time, false, 1);
        }
    }

    void OnDisable ()
    {
        NotificationLocalManager.scheduleNotificationsEvent -= ScheduleNotification;
        TimeManager.everySecondUpdate -= UpdateMutationSeeds;
    }

    [ContextMenu("print list")]
    private void PrintDebugList()
    {
        for (int i = 0; i < _mutations.Count; i++)
        {
            Debug.Log(_mutations[i]);
        }
        Debug.Log("Max mutation = " + maxMutation);
    }

    /// <summary>
    /// Clears only the mutation list and its prefs. It leaves seeds, limbs, headMutationCount and
    /// appliedMutationCount as they are, and calls nothing on limb objects.
    /// </summary>
    [ContextMenu("remove all bodyparts")]
    public void RemoveAll()
    {
        for (int i = 0; i < _mutations.Count; i++)
        {
            PlayerPrefs.DeleteKey(PREF_MUTATION + i);
        }
        _mutations = new List<Mutation>();
        mutationCount = 0;
        PlayerPrefs.SetInt(PREF_MUTATION_COUNT, mutationCount);
    }
}
