/*
 * Tracks a pet stamina pool of 0 to 300 points saved in PlayerPrefs, drained by one point each
 * second while the pet moves and refilled by idle time or a coin purchase. Load restores the saved
 * value and adds idle credit; Init then hooks the per-second tick and the movement event that
 * turns draining on and off. Changes are pushed as a 0 to 1 fraction to updateStaminaPercentEvent.
 */
using System;
using UnityEngine;

public class StaminaManager {

	const string PREF_STAMINA_EXPIRATION_TIME = "StaminaExpiration";
	const string PREF_LAST_GAME_TIME = "LastGameTime";

	private static bool _enableConsumption = false;

	//when the stamina changes, sends the stamina percent
	public static event UnityEngine.Events.UnityAction<float> updateStaminaPercentEvent;

	static int _currentStamina = 0;

	public static bool hasStamina
	{
		get { return (_currentStamina > 0);}
	}

	static Cost _refillCost
	{
		get 
		{ 
			// The price is one coin per missing point; at 120 stamina a refill costs 180 coins.
			int lostStamina = 300 - _currentStamina;
			return new Cost(CurrencyType.Coin, (float)lostStamina); 
		}
	}

	public static void Load()
	{
		int duration = PlayerPrefs.GetInt(PREF_STAMINA_EXPIRATION_TIME, 300);

		int staminaDurationFromIdle = 300;

		//check pet idle time
        TimeSpan idleTimeSpan = UnbiasedTime.Instance.Now() - TimeManager.lastLoginTime;  
        double idleTime = idleTimeSpan.TotalSeconds;

        // One point per 12 idle seconds; an hour away gives 300, and SetStamina then clamps the
        // saved value plus this credit to 300.
        double stamina = idleTime / 12d;
        if(stamina > 0)
        {
        	staminaDurationFromIdle = (int)stamina;
        	duration += staminaDurationFromIdle;
        }

		SetStamina(duration);
	}	

	public static void Init()
	{
		// Init runs at every scene load; the tick listener is taken off first so that one point is drained each second.
		TimeManager.everySecondUpdate -= UpdateConsumption;
		TimeManager.everySecondUpdate += UpdateConsumption;
		PetMovement.onMoveEvent += ToggleStaminaConsumption;
		UpdateConsumptionBar();
	}

	public static void ToggleStaminaConsumption(bool consume = true)
	{
		_enableConsumption = consume;
	}

	public static void CheckBuyStamina()
	{
		if(MoneyManager.CheckCost(_refillCost))
			UIMessageBox.ConfirmPurchaseMessageBox("Refill Stamina", _refillCost, BuyStamina, null);
		else
			UIMessageBox.NotEnoughMoneyMessageBox(_refillCost);
	}

	static void BuyStamina()
	{
		// Charged before adding, because the cost getter reads the current stamina and would
		// return zero after the refill.
		MoneyManager.SpendCurrency(_refillCost);
		AddStamina(300);
	}

	public static void AddStamina(int amount = 1)
	{
		_currentStamina +=  amount;
		_currentStamina = Mathf.Clamp(_currentStamina, 0, 300);
		UpdateConsumptionBar();
		WriteStamina();
	}

	public static void SetStamina(int amount = 1)
	{
		_currentStamina = Mathf.Clamp(amount, 0, 300);
		WriteStamina();
	}

	static void UpdateConsumption()
	{
		if (!_enableConsumption)
		{
			return;
		}

		// Stops at zero, so the bar and the refill cost stay within 0 to 300.
		_currentStamina = Mathf.Clamp(_currentStamina - 1, 0, 300);
		UpdateConsumptionBar();

		if (_currentStamina > 0)
		{
			return;
		}

		// Reached only when stamina has hit zero, which stops the pet moving.
		MyPet.petMovement.ToggleMove(false);
	}

	static void WriteStamina()
	{
		PlayerPrefs.SetInt(PREF_STAMINA_EXPIRATION_TIME, _currentStamina);
	}

	static void UpdateConsumptionBar()
	{
		// For example 150 stamina gives 0.5.
		float percent = _currentStamina/(float)300;

		if(updateStaminaPercentEvent != null)
			updateStaminaPercentEvent(percent);

		WriteStamina();
	}
}
