/*
 * Keeps the count of lives a player can spend to start a new pet, stored through GameSaveManager,
 * and refills it by one every 900 seconds up to 5 while a refill time is saved in PlayerPrefs.
 * Load credits refills earned while the game was closed. SetNextAllowableBuyPetTime saves the next
 * refill time and subscribes CheckNextAllowableBuyPetTime to TimeManager.everySecondUpdate, which
 * calls UpdateAllowableBuyPetCount once that time passes. ConsumeBuyPet spends a life and starts a
 * new game. Static events tell listeners when the count changes and, while no life is left, how
 * many seconds remain.
 */
using System;
using UnityEngine;

public class BuyPetManager : MonoBehaviour
{
    public delegate void UpdateDelegate();
    public static event UpdateDelegate OnConfirmNewPet;
    /// <summary>
    /// Raised after the count changes through Load, SetUnlimitedPet or UpdateAllowableBuyPetCount.
    /// </summary>
    public static event UpdateDelegate OnUpdateAllowableBuyPetCount;

    public delegate void TimeRemainingDelegate(double secondsLeft);
    /// <summary>
    /// Receives the seconds left until the next refill on each tick while no buy is allowed, and 0
    /// when the count reaches the cap.
    /// </summary>
    public static event TimeRemainingDelegate OnTimeRemainingUpdate;

    private const string GAMESAVE_NUM_ALLOWABLE_RESETS = "numAllowableResets"; // The number of allowable new pet 

    private const string PREF_ALLOWABLE_BUY_PET_COUNT = "AllowableBuyPetCount";                  // The number of allowable new pet 
    private const string PREF_NEXT_ALLOWABLE_BUY_PET_TIME = "NextAllowableBuyPetTime";           // The next time for the allowable new pet
    private const int NEXT_ALLOWABLE_BUY_PET_TIME = 900; // 15 * 60                               // 15 minutes
    /// <summary>
    /// Timed refills stop once the count reaches this value; resets can set the count higher, such
    /// as the default of 10.
    /// </summary>
    private const int MAX_FREE_TIMED_BUY_PET_COUNT = 5;

    public static int allowableBuyPetCount
    {
        // Reads 10 when nothing is saved, so a fresh save starts above the refill cap and Load
        // returns at once.
        get { return GameSaveManager.GetInt(GAMESAVE_NUM_ALLOWABLE_RESETS, 10); }
        set { GameSaveManager.SetInt(GAMESAVE_NUM_ALLOWABLE_RESETS, value); }
    }
    public static bool allowBuyPet
    {
        // Unlimited shop status lets a buy through even at a count of zero.
        get { return allowableBuyPetCount > 0 || ShopManager.isUnlimited; }
    }

    /// <summary>
    /// In-memory copy of the refill time. Load and SetNextAllowableBuyPetTime keep it in step with
    /// PlayerPrefs, while ResetAllowableBuyPetTime changes only this copy.
    /// </summary>
    private static DateTime _nextAllowableBuyPetTime;

    /// <summary>
    /// Credits refills earned while the game was closed. Example: 2000 seconds past the saved time
    /// gives 1 + 2 = 3 lives, and the next refill is 700 seconds away.
    /// </summary>
    public static void Load()
    {
        if (ShopManager.isUnlimited || allowableBuyPetCount >= MAX_FREE_TIMED_BUY_PET_COUNT) { return; } // if unlimited free buy pet count, skip

        if (PlayerPrefs.HasKey(PREF_NEXT_ALLOWABLE_BUY_PET_TIME)) // if there's scheduled next allowable new pet
        {
            // Read back from the DateTime.ToBinary text that SetNextAllowableBuyPetTime saves.
            _nextAllowableBuyPetTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_NEXT_ALLOWABLE_BUY_PET_TIME)));

            int count = 0;
            if (UnbiasedTime.Instance.Now() >= _nextAllowableBuyPetTime) // if UnbiasedTime is more than next allowable new pet
            {
                // Reaching the saved time earns one refill, and each full 900 seconds after it
                // earns one more.
                count++;
                double diff = (UnbiasedTime.Instance.Now() - _nextAllowableBuyPetTime).TotalSeconds;
                int intervals = (int)(diff / NEXT_ALLOWABLE_BUY_PET_TIME);
                count += intervals;

                int total = count + allowableBuyPetCount;
                if (total < MAX_FREE_TIMED_BUY_PET_COUNT)
                {
                    // The next refill comes when the part of the interval already spent is over.
                    int nextSeconds = NEXT_ALLOWABLE_BUY_PET_TIME - (int)(diff - (intervals * NEXT_ALLOWABLE_BUY_PET_TIME));
                    SetNextAllowableBuyPetTime(nextSeconds);
                }
                else if (total >= MAX_FREE_TIMED_BUY_PET_COUNT)
                {
                    // Only enough to reach the cap is added. For example, a count of 3 with 4
                    // refills earned adds 2 and stops the timer.
                    count = (MAX_FREE_TIMED_BUY_PET_COUNT - allowableBuyPetCount);
                    ClearNextAllowableNewPetRefill();
                }
                else
                {
                    count = 0;
                    ClearNextAllowableNewPetRefill();
                }

                allowableBuyPetCount += count;

                if (OnUpdateAllowableBuyPetCount != null) OnUpdateAllowableBuyPetCount();
            }
            else // UnbiasedTime not yet more than next allowable new pet
            {
                // Still waiting, so the per-second check is re-armed with the time left, which
                // saves the same moment again.
                int nextSeconds = (int)(_nextAllowableBuyPetTime - UnbiasedTime.Instance.Now()).TotalSeconds;
                SetNextAllowableBuyPetTime(nextSeconds);
            }
        }
        else // set initial time
        {
            // With no saved time, the wait is a full 900 seconds from now.
            SetNextAllowableBuyPetTime(NEXT_ALLOWABLE_BUY_PET_TIME);
        }
    }

    public static void SetUnlimitedPet()
    {
        // Stops timed refills. From then on allowBuyPet depends on ShopManager.isUnlimited, which
        // this method does not set.
        ClearNextAllowableNewPetRefill();

        if (OnUpdateAllowableBuyPetCount != null) OnUpdateAllowableBuyPetCount();
    }

    public static void UpdateAllowableBuyPetCount(int count = 1)
    {
        allowableBuyPetCount += count;

        // Clamped so that spending more than is left leaves 0.
        if (allowableBuyPetCount < 0) { allowableBuyPetCount = 0; }

        if (allowableBuyPetCount < MAX_FREE_TIMED_BUY_PET_COUNT)
        {
            // Every call below the cap restarts a full 900-second wait from now, whether it added
            // lives or spent them.
            SetNextAllowableBuyPetTime(NEXT_ALLOWABLE_BUY_PET_TIME);
        }
        else
        {
            // Tells the timer display 0 before the per-second check is unsubscribed.
            if (OnTimeRemainingUpdate != null) OnTimeRemainingUpdate(0);

            ClearNextAllowableNewPetRefill();
        }

        if (OnUpdateAllowableBuyPetCount != null) OnUpdateAllowableBuyPetCount();
    }
    public static void ConsumeBuyPet(int amount = 1)
    {
        // With no life left, the player is offered the life shop and nothing changes.
        if (!allowBuyPet)
        {
            UIMessageBox.DoMessageBox("NO MORE LIVES", "Buy more Lives?", ShopManager.CenterOnLifeShop);
            return;
        }

        // Spending a life wipes the album and the mutations, then moves the game to State.NewGame.
        AlbumManager.DeleteEntireAlbum();
        UpdateAllowableBuyPetCount(-amount);
        MutationManager.instance.RemoveAll();
        StateManager.Set(State.NewGame);
    }

    private static void CheckNextAllowableBuyPetTime()
    {
        // Guards ticks that arrive after the count reached the cap by other means, such as
        // ResetAllowableBuyPet, which does not unsubscribe.
        if (allowableBuyPetCount >= MAX_FREE_TIMED_BUY_PET_COUNT) { return; }

        double secondsRemaining = TimeManager.CompareSeconds(_nextAllowableBuyPetTime, UnbiasedTime.Instance.Now());
        // At zero or less, one life is added through UpdateAllowableBuyPetCount, which schedules
        // the next refill or stops at the cap.
        if (secondsRemaining <= 0)
        {
            UpdateAllowableBuyPetCount(); // count 1
        }
        else if (!allowBuyPet)
        {
            if (OnTimeRemainingUpdate != null) OnTimeRemainingUpdate(secondsRemaining);
        }
    }
    private static void SetNextAllowableBuyPetTime(int seconds)
    {
        _nextAllowableBuyPetTime = UnbiasedTime.Instance.Now().AddSeconds(seconds);
        // Taken off first, so repeated calls keep one subscription for ClearNextAllowableNewPetRefill to remove.
        TimeManager.everySecondUpdate -= CheckNextAllowableBuyPetTime;
        TimeManager.everySecondUpdate += CheckNextAllowableBuyPetTime;

        // Saved so that Load can credit refills earned while the game is closed.
        PlayerPrefs.SetString(PREF_NEXT_ALLOWABLE_BUY_PET_TIME, _nextAllowableBuyPetTime.ToBinary().ToString());
    }
    private static void ClearNextAllowableNewPetRefill()
    {
        // Without the saved key, the next Load under the cap starts a fresh 900-second wait.
        PlayerPrefs.DeleteKey(PREF_NEXT_ALLOWABLE_BUY_PET_TIME);
        TimeManager.everySecondUpdate -= CheckNextAllowableBuyPetTime;
    }

    /// <summary>
    /// For beta
    /// </summary>
    public static void SetAllowableBuyPetCountZero()
    {
        allowableBuyPetCount = 0;
    }

    /// <summary>
    /// For beta - test the buy pet refill 
    /// </summary>
    public static void ResetAllowableBuyPetTime()
    {
        // Only the in-memory time moves. If the per-second check is subscribed, it fires about 2
        // seconds later, but PlayerPrefs keeps the old time.
        _nextAllowableBuyPetTime = UnbiasedTime.Instance.Now().AddSeconds(2);
    }

    public static void ResetAllowableBuyPet()
    {
        // Restores the 10-life default, which the count setter already saves.
        allowableBuyPetCount = 10;
        GameSaveManager.SetInt(GAMESAVE_NUM_ALLOWABLE_RESETS, allowableBuyPetCount);
    }

    public static void ClearData()
    {
        // Also drops the refill schedule and the per-second check, so no timed refill follows.
        ResetAllowableBuyPet();
        ClearNextAllowableNewPetRefill();
    }

    private static BuyPetManager _instance;
    public static BuyPetManager instance
    {
        get
        {
            // Found in the scene once and then cached; this stays null when no BuyPetManager
            // exists.
            if (_instance == null) { _instance = FindObjectOfType<BuyPetManager>(); }

            return _instance;
        }
    }

    #region Debugging Codes

    /// <summary>
    /// Listed in the Inspector context menu. It saves a refill time 9000 seconds in the past, which
    /// is ten intervals, so the next Load credits 1 + 10 = 11 refills, capped at 5 minus the
    /// current count.
    /// </summary>
    [ContextMenu("TurnBackTime")]
    public void TravelBack()
    {
        _nextAllowableBuyPetTime = UnbiasedTime.Instance.Now().AddSeconds(-9000);
        PlayerPrefs.SetString(PREF_NEXT_ALLOWABLE_BUY_PET_TIME, _nextAllowableBuyPetTime.ToBinary().ToString());
    }

    #endregion
}
