/*
 * Tracks pet energy as an expiration time, measured on UnbiasedTime and saved in PlayerPrefs. Load
 * restores the saved time, and with no saved key it grants the first EnergyDatabase item, so
 * EnergyDatabase.Load must run first. While the component is enabled, CheckEnergy runs every
 * second through TimeManager: it pushes the remaining fraction to the energy bar and starts the
 * pet's death once time runs out. Buying an item spends currency, refills energy and closes the
 * shop. UI code listens to the static events for changes to the shop, the bar and the item list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EnergyManager : MonoBehaviour {

    public delegate void SetEnergyItemsDelegate(List<EnergyItemData> items);
    public delegate void EnergyBarUpdateDelegte(float percent);
    public delegate void ToggleState(bool show = true);

    public static event ToggleState ToggleEnergyShop;
    public static event ToggleState ToggleEnergyBar;
    public static event EnergyBarUpdateDelegte OnEnergyBarUpdate;
    public static event SetEnergyItemsDelegate OnSetEnergyItems;

    public static System.DateTime energyExpiration { get; private set; }

    public static bool noEnergy { get; private set; }
    public static bool lowEnergy { get; private set; }
    /// <summary>
    /// Length in seconds of the current fill. It is the denominator of the bar fraction and is set
    /// to 0 once energy runs out.
    /// </summary>
    public static double expirationTotalInSeconds { get; private set; }

    public static double secondsRemaining
    {
        get
        {
            return TimeManager.CompareSeconds(energyExpiration, UnbiasedTime.Instance.Now());
        }

    }

    private const string PREFS_ENERGY = "ENERGY";
    /// <summary>
    /// Only the routine started by NoEnergy is stored here, so DeathNoEnergyCoroutine can stop it;
    /// the routine from DoDeathFromNoEnergy is not stored.
    /// </summary>
    private IEnumerator deathNoEngergyCoroutine;
    private static EnergyManager _instance;

    private void OnEnable()
    {
        // These subscriptions are removed in OnDisable, so energy is checked only while this
        // component is enabled.
        NotificationLocalManager.scheduleNotificationsEvent += ScheduleNotification;
        TimeManager.everySecondUpdate += CheckEnergy;
    }

    void Start()
    {
        // Listeners receive the static list itself. It is null if EnergyDatabase.Load has not run
        // yet.
        if(OnSetEnergyItems != null)
        {
            OnSetEnergyItems(EnergyDatabase.energyItems);
        }
    }

    private static void Write()
    {
        // Saves the expiration as DateTime.ToBinary, then "|", then the total seconds; for example
        // "<binary>|3600".
        PlayerPrefs.SetString(PREFS_ENERGY, energyExpiration.ToBinary().ToString() + "|" + expirationTotalInSeconds.ToString());
    }

    public static void Load()
    {
        if (PlayerPrefs.HasKey(PREFS_ENERGY))
        {
            try
            {
                // When splitting or parsing the two parts throws, the catch instead reads the
                // whole value as one binary DateTime.
                string[] result = StringHelper.GetStringArrayBy(PlayerPrefs.GetString(PREFS_ENERGY), "|");

                energyExpiration = DateTime.FromBinary(System.Convert.ToInt64(result[0]));

                expirationTotalInSeconds = double.Parse(result[1]);

            }
            catch
            {
                energyExpiration = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREFS_ENERGY)));

                // Takes the Second component of the expiration date, a value from 0 to 59.
                expirationTotalInSeconds = energyExpiration.Second;

            }
            

            if (TimeManager.CompareSeconds(energyExpiration, UnbiasedTime.Instance.Now()) > 0)
            {
                noEnergy = false;
            }
            else
            {

                // Load is static, so the death routine runs on the scene instance; this fails if
                // no EnergyManager exists.
                instance.DoDeathFromNoEnergy();

            }

        }
        else
        {

            //Give first expiration by default!
            instance.ReplenishEnergy(EnergyDatabase.energyItems[0].expirationInSeconds);

        }

    }

    void CheckEnergy()
    {

        // While offline poop is generated, each tick moves the expiration one second later and
        // adds one second to the total. The remaining time therefore holds steady, and each tick
        // is saved.
        if (ClutterManager.generatingOfflinePoop)
        { 
            //Postpone energy while generating offline poop

            energyExpiration = energyExpiration.AddSeconds(1);
            expirationTotalInSeconds++;
            Write();
            return;

        }

        UpdateEnergyBar();

        // The noEnergy check makes NoEnergy run only once per depletion; the death it starts is not
        // started a second time by the check below in the same call.
        if (EnergyLessThan(0) && !noEnergy)
        {
            NoEnergy();
        }
        else if (!MyPet.ai.CheckState(CurrentState.Dead) && noEnergy)
        {
            // Restarts the death routine on any tick where noEnergy is still set but the pet is
            // not yet in the Dead state.
            DoDeathFromNoEnergy();
        }

    }

    /// <summary>
    /// Example: 1800 seconds left of a 3600-second fill gives a percent of 0.5. When the total is
    /// 0, as after NoEnergy, the float division yields NaN or infinity instead of throwing.
    /// </summary>
    private void UpdateEnergyBar()
    {

        //Update the energy bar visual
        float percent = (float)secondsRemaining / (float)expirationTotalInSeconds;

        // Energy counts as low at 300 seconds or less remaining, the same threshold
        // ScheduleNotification uses.
        lowEnergy = (EnergyLessThan(300)) ? true : false;

        if (OnEnergyBarUpdate != null)
            OnEnergyBarUpdate(percent);

    }

    /// <summary>
    /// Zeroes the total, sets the expiration to now and switches to the Game state before starting
    /// the death routine, which is kept so it can be stopped.
    /// </summary>
    void NoEnergy()
    {

        //No energy
        noEnergy = true;

        //Set variable to 0,
        expirationTotalInSeconds = 0;
        //Set current expiration to now, 
        energyExpiration = UnbiasedTime.Instance.Now();
       
        //Set state to game,
        StateManager.Set(State.Game, true);

        deathNoEngergyCoroutine = DeathNoEnergyCoroutine();
        StartCoroutine(deathNoEngergyCoroutine);

    }

    /// <summary>
    /// Unlike NoEnergy, this leaves the expiration, the total and the game state as they are.
    /// </summary>
    void DoDeathFromNoEnergy()
    {
        noEnergy = true;
        StartCoroutine(DeathNoEnergyCoroutine());
    }

    System.Collections.IEnumerator DeathNoEnergyCoroutine()
    {

        // When the pet is already dead the routine ends here; otherwise it waits, kills the
        // pet, and opens the shop 1.25 s later.
        if (MyPet.ai.CheckState(CurrentState.Dead))
        {

            if (deathNoEngergyCoroutine != null)
                StopCoroutine(deathNoEngergyCoroutine);
            yield break;
        }

        yield return new WaitForSeconds(.25f);
        MyPet.ai.DoDie(DiagnosisType.NoEnergy);

        yield return new WaitForSeconds(1.25f);

        ToggleUIEnergyShop();
    }

    
    /// <summary>
    /// Order matters: the cost is checked before anything is spent, and energy is refilled only
    /// after payment. If energy reminders are already on, the method stops after closing the shop.
    /// Otherwise the player is asked, and the answer goes to
    /// OptionsManager.ToggleEnergyNotification.
    /// </summary>
    public static void BuyEnergy (EnergyItemData itemData)
    {

        Cost yourCost = itemData.cost;

        if (!MoneyManager.CheckCost(yourCost))
        {

            UIMessageBox.NotEnoughMoneyMessageBox(yourCost);

            return;
        }


        MoneyManager.SpendCurrency(yourCost);

        instance.ReplenishEnergy(itemData.expirationInSeconds);
        ToggleUIEnergyShop(false);

        if (NotificationLocalManager.isNotificationEnergyLocalEnabled)
            return;

        UIMessageBox.NotificationMessageBox("Would you like to receive a reminder when your energy is running low?", OptionsManager.ToggleEnergyNotification);
        UITop.HideHidableMenu(false);
        
	}

    public static void ToggleUIEnergyBar(bool show = true)
    {
        // The null check avoids a NullReferenceException when no UI has subscribed.
        if (ToggleEnergyBar != null)
            ToggleEnergyBar(show);
    }

    public static void ToggleUIEnergyShop(bool show = true)
    {
        if (ToggleEnergyShop != null)
            ToggleEnergyShop(show);
    }

    /// <summary>
    /// Replaces the remaining time rather than adding to it. Example: 3600 makes energy expire one
    /// hour from now, with the bar at 1.0.
    /// </summary>
    void ReplenishEnergy(double expiration)
    {

        expirationTotalInSeconds = expiration;
        energyExpiration = UnbiasedTime.Instance.Now().AddSeconds(expirationTotalInSeconds);

        noEnergy = false;

        UpdateEnergyBar();

        Write();
        
	}

    /// <summary>
    /// Returns true when the seconds left are at most amount, so EnergyLessThan(0) means energy has
    /// expired.
    /// </summary>
    public static bool EnergyLessThan (double amount)
    {

        if (TimeManager.CompareSeconds(energyExpiration, UnbiasedTime.Instance.Now()) <= amount)
            return true;

        return false;
    }

    void ScheduleNotification()
    {//This is necessary to call always so that it can check input status for local notification!

        if (!NotificationLocalManager.isNotificationEnergyLocalEnabled)
            return;

        // The default is a reminder 5 seconds from now. With at least 300 seconds left, it fires
        // 300 seconds before expiry: 1000 seconds left gives 700. The offset comes from
        // UnbiasedTime but is added to DateTime.Now.
        double initialRemains = 5;

        if (secondsRemaining >= 300)
            initialRemains = (energyExpiration.AddSeconds(-300) - UnbiasedTime.Instance.Now()).TotalSeconds;

        System.DateTime triggerTime = System.DateTime.Now.AddSeconds(initialRemains);

        NotificationLocalManager.ScheduleFixedTimeNotifications("Low Energy", "Low Energy!", triggerTime);

    }

    void OnDisable()
    {
        NotificationLocalManager.scheduleNotificationsEvent -= ScheduleNotification;
        TimeManager.everySecondUpdate -= CheckEnergy;
    }

    [ContextMenu("PrintEnergyExpiration")]
    public void PrintEnergyExpiration()
    {

        if (!Application.isPlaying)
        {
            Debug.Log("You need to run the game!");
            return;
        }

        Debug.Log("Energy will expire on " + energyExpiration.ToString());

    }

    [ContextMenu("SetEnergyToLow")]
    public static void SetEnergyToLow()
    {
        if (!Application.isPlaying)
        {
            Debug.Log("You need to run the game!");
            return;
        }

        // With 305 seconds, energy crosses the 300-second low threshold about five seconds later.
        expirationTotalInSeconds = 305;

        energyExpiration = UnbiasedTime.Instance.Now().AddSeconds(305);

        Write();

    }

    [ContextMenu("ExpireEnergy")]
    public static void ExpireEnergy()
    {
        if (!Application.isPlaying)
        {
            Debug.Log("You need to run the game!");
            return;
        }

        // Leaves the total unchanged; the next CheckEnergy sees EnergyLessThan(0) and runs
        // NoEnergy.
        energyExpiration = UnbiasedTime.Instance.Now();

        Write();

    }

    [ContextMenu("Delete Expiration Key")]
    public void DeleteExpirationKey()
    {

        if (Application.isPlaying)
        {
            Debug.Log("Run this only when the game is not running!");
            return;
        }

        // Without this key, the next Load grants the first database item again.
        PlayerPrefs.DeleteKey(PREFS_ENERGY);
    }

    [ContextMenu("PrintEnergyStatus")]
    public void PrintEnergyStatus()
    {
        if (!Application.isPlaying)
        {
            Debug.Log("Run this only when the game is running!");
            return;
        }

        Debug.Log(string.Format("Seconds remaining {0}/{1}", secondsRemaining, expirationTotalInSeconds));

    }

    public static EnergyManager instance
    {

        get
        {
            // Searches the scene only while the cache is null, so this stays null when no
            // EnergyManager exists.
            if (_instance == null)
                _instance = FindObjectOfType<EnergyManager>();

            return _instance;
        }
    }

}
