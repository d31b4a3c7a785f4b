using System;
using UnityEngine;

/// <summary>
/// Drives the reward box: a per-second countdown, a prize rolled in advance, and an optional boost
/// whose remaining seconds persist in PlayerPrefs.
/// </summary>
public class SkinnerManager : MonoBehaviour 
{

	//Static method to update the UI counter 
	public delegate void SkinnerCounterDelegate(int counter = 0);
	public static event SkinnerCounterDelegate OnCounterUpdate;

	//Toogles the Skinner behaviour
	public delegate void ToggleDelegate(bool show = true);
	public static event ToggleDelegate OnToggleSkinnerLock;

	//When the player gets item from Booster, we set the Skinner to the boosted version
	public delegate void SkinnerBoostDelegate(TimeSpan timeSpan);
	public static event SkinnerBoostDelegate OnInitSkinnerBoost;
	public static event SkinnerBoostDelegate OnUpdateSkinnerBoost;

	//when the skinner boost is done
	public delegate void ActionDelegate();
	public static event ActionDelegate OnSkinnerBoostEnd;

	//when Player unlocks skinner
	public static event ActionDelegate OnUnlockSkinnerBox;

	const string PREFS_UNLOCK_SKINNER = "UnlockSkinner";
	const string PREFS_BOOSTED_SKINNER_SECONDS_REMAINING = "BoostedSkinnerSecondsRemaining";

	static DateTime _skinnerboostTime;
	static int _skinnerCounter = 0;

	public static Syringe skinnerSyringePrize { get; private set; }
	public static SkinnerPrize skinnerPrize { get; private set; }

	/// <summary>
	/// Counts how many prizes have been rolled; the fixed prizes in GenerateSkinnerPrize depend on
	/// this number.
	/// </summary>
	private static int _skinnerPrizeIndex
	{
		get { return PlayerPrefs.GetInt(PREFS_SKINNER_PRIZE_INDEX, 0); }
		set 
		{ 
			// The check reads the stored value, not the new one, so the index goes back to 0 on
			// the write after it reaches 150, e.g. 150 then 0.
			if(_skinnerPrizeIndex >= 150)
				value = 0;
			PlayerPrefs.SetInt(PREFS_SKINNER_PRIZE_INDEX, value) ; 
		}
	}

	private static double _skinnerBoostSecondsRemaining
	{
		get 
		{ 
			// Negative once the boost has run out; UpdateSkinner ends the boost when this is no
			// longer above zero.
			return (_skinnerboostTime - UnbiasedTime.Instance.Now()).TotalSeconds; 
		}
	}

	/// <summary>
	/// The boost is active for as long as the remaining-seconds key exists; EndSkinnerBoost removes
	/// it.
	/// </summary>
	public static bool boostedSkinner
	{
		get { return PlayerPrefs.HasKey(PREFS_BOOSTED_SKINNER_SECONDS_REMAINING); }
	}

	public static bool isSkinnerUnlocked
	{
		get { return PlayerPrefs.GetInt(PREFS_UNLOCK_SKINNER, 0) > 0; }
	}

	void OnEnable()
	{
		TimeManager.everySecondUpdate +=  UpdateSkinner;
	}

	public static void UnlockSkinner()
	{
		PlayerPrefs.SetInt(PREFS_UNLOCK_SKINNER, 1);
		Init();

		if(OnUnlockSkinnerBox != null)
			OnUnlockSkinnerBox();
	}

	public static void Init()
	{
		if(boostedSkinner)
		{
			// Read as a float, so the key must hold a float here; per-second updates rewrite it
			// with SetFloat.
			double secondsRemaining = PlayerPrefs.GetFloat(PREFS_BOOSTED_SKINNER_SECONDS_REMAINING);
			_skinnerboostTime = UnbiasedTime.Instance.Now().AddSeconds(secondsRemaining);
			if(OnInitSkinnerBoost != null)
				OnInitSkinnerBoost(TimeSpan.FromSeconds(_skinnerBoostSecondsRemaining));
		}
		
		ResetSkinnerTime();		
	}

	/// <summary>
	/// A boost adds 600 seconds to a running one, e.g. 120 left becomes 720, or starts a fresh 600
	/// from now.
	/// </summary>
	public static void SetBoosterSkinner()
	{
		//Cap delay to maximum of 2 seconds when having boostered Skinner
		_skinnerCounter = (_skinnerCounter > 2) ? 2 : _skinnerCounter;

		if(boostedSkinner)
			_skinnerboostTime = _skinnerboostTime.AddSeconds(600);//10min
		else
			_skinnerboostTime = UnbiasedTime.Instance.Now().AddSeconds(600);//10min

		// WriteSkinnerBoost stores a string under the same key that Init reads as a float; the
		// next per-second update overwrites it with a float.
		WriteSkinnerBoost();
		
		if(OnInitSkinnerBoost != null)
			OnInitSkinnerBoost(TimeSpan.FromSeconds(_skinnerBoostSecondsRemaining));

		SkinnerUnlockCheck();
	}

	//When player uses cotton candy syringe, the skinner becomes faster, 15 seconds to load prize
	public static void SetFasterSkinner()
	{
		//Cap delay to maximum of 15 seconds when having cotton candy Skinner
		_skinnerCounter = (_skinnerCounter > 15) ? 15 : _skinnerCounter;
	}

	private const string PREFS_SKINNER_PRIZE_INDEX = "SkinnerPrizeIndex";

	/// <summary>
	/// Locks the box before choosing the delay: 2 seconds when boosted, 15 with the special item,
	/// otherwise 45.
	/// </summary>
	public static void ResetSkinnerTime()
	{
		ToggleSkinnerLock();

		//Reset skinner timer
		//We first check if the player has boosted skinner, then the skinner takes 2 seconds
		//Else we check for cotton candy syringes
		//Otherwise make the skinner take 45 seconds
		if(boostedSkinner)
			_skinnerCounter = 2;
		else if(ShopManager.hasSpecial)
			_skinnerCounter = 15;
		else
			_skinnerCounter = 45;

		if(OnCounterUpdate != null)
			OnCounterUpdate(_skinnerCounter);

		// The next prize is chosen now, so it is fixed before the box is opened.
		GenerateSkinnerPrize();	
	}

	public static void GenerateSkinnerPrize()
	{
		// Rolls 1 to 3, 10, 11 and 75 give fixed prizes; every other roll draws at random.
		switch (_skinnerPrizeIndex)
		{
			case 1:
				skinnerPrize = SkinnerPrize.Limb;
				break;
			case 3:
			case 10:
			case 11:
				skinnerPrize = SkinnerPrize.Life;
				break;
			case 2:
				skinnerPrize = SkinnerPrize.Empty;
				break;
			case 75:
				skinnerPrize = SkinnerPrize.Limb;
				break;
			default :
				// Chances: Coin1 20%, Coin2 5%, rare 3%, uncommon 11%, common 13%, life 13%,
				// nothing 35%.
				float val = UnityEngine.Random.value;
				if (val < 0.2f)
				{
					skinnerPrize = SkinnerPrize.Coin1;
				}
				else if (val < 0.25f)
				{
					skinnerPrize = SkinnerPrize.Coin2;
				}
				else if (val < 0.28f)
				{
					skinnerPrize = SkinnerPrize.SyringeRare;
				}
				else if (val < 0.39f)
				{
					skinnerPrize = SkinnerPrize.SyringeUncommon;
				}
				else if (val < 0.52f)
				{
					skinnerPrize =  SkinnerPrize.SyringeCommon;
				}
				else if (val < 0.65f)
				{
					skinnerPrize = SkinnerPrize.Life;
				}
				else
				{
					skinnerPrize = SkinnerPrize.Empty;
				}
				break;
		}

		_skinnerPrizeIndex++;
	}

	void UpdateSkinner()
	{
		if(boostedSkinner)
		{
			double skinnerBoostTime = _skinnerBoostSecondsRemaining;
			if(skinnerBoostTime > 0)
			{
				UpdateSkinnerBoost(skinnerBoostTime);
			}
			else
			{
				EndSkinnerBoost();
			}
		}

		//This happens when we want to count down the skinner
		if(_skinnerCounter < 0)
			return;

		_skinnerCounter--;

		if(OnCounterUpdate != null)
			OnCounterUpdate(_skinnerCounter);

		SkinnerUnlockCheck();
	}

	private void UpdateSkinnerBoost(double secondsRemaining)
	{
		if(OnUpdateSkinnerBoost != null)
			OnUpdateSkinnerBoost( TimeSpan.FromSeconds(secondsRemaining) );

		PlayerPrefs.SetFloat(PREFS_BOOSTED_SKINNER_SECONDS_REMAINING, (float)secondsRemaining);
	}
	
	private static void EndSkinnerBoost()
	{
		PlayerPrefs.DeleteKey(PREFS_BOOSTED_SKINNER_SECONDS_REMAINING);

		if(OnSkinnerBoostEnd != null)
			OnSkinnerBoostEnd();
	}

	/// <summary>
	/// Unlocks the box once the counter reaches zero or below.
	/// </summary>
	static void SkinnerUnlockCheck()
	{
		if (_skinnerCounter > 0)
			return;

		ToggleSkinnerLock(false);
	}

	//Toggle skinner box lock/highlight using ugui Button (interactable is it has glow effect)
	static void ToggleSkinnerLock(bool locked = true)
	{
		if(OnToggleSkinnerLock != null)
			OnToggleSkinnerLock(locked);
	}

	#region Skinner Prizes
	// gain prize
	public static void OpenSkinnerBox()
	{
		// Empty, or any prize not listed, gives nothing but still resets the timer.
		switch (skinnerPrize)
		{
			case SkinnerPrize.Coin1:
				RewardManager.GainPoop(10);
				break;
			case SkinnerPrize.Coin2:
				RewardManager.GainPoop(20);
				break;
			case SkinnerPrize.SyringeRare:
				RewardManager.GainRandomSyringeByRarity(Rarity.Rare, 1, boostedSkinner, true);
				break;
			case SkinnerPrize.SyringeUncommon:
				RewardManager.GainRandomSyringeByRarity(Rarity.Uncommon, 1, boostedSkinner, true);
				break;
			case SkinnerPrize.SyringeCommon:
				RewardManager.GainRandomSyringeByRarity(Rarity.Common, 1, boostedSkinner, true);
				break;
			case SkinnerPrize.Limb:
				SyringeManager.GainRandomLimbSyringe(5, boostedSkinner, true);
				break;
			case SkinnerPrize.Life:
				RewardManager.GainLife(1);
				break;
		}

		//reset
		skinnerPrize = SkinnerPrize.Empty;
		ResetSkinnerTime();
	}
	#endregion	

	#region Skinner booster Time Save
	/// <summary>
	/// Writes the skinner boost.
	/// </summary>
	public static void WriteSkinnerBoost()
	{
		PlayerPrefs.SetString(PREFS_BOOSTED_SKINNER_SECONDS_REMAINING, _skinnerboostTime.ToBinary().ToString());
	}

	#endregion

	void OnDisable()
	{
		TimeManager.everySecondUpdate -=  UpdateSkinner;
	}	
}
