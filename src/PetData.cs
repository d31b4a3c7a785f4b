/*
 * Keeps pet progress in static properties backed by PlayerPrefs. Load reads every value with a
 * default, and each mutator changes one value and then saves through Write. Load must run before
 * the properties are read or saved back, because until then the numbers are 0 and the name is
 * null. WipeData deletes keys in PlayerPrefs only and leaves the static values as they are.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Static save data; Write stores the pet number, the name, the reward-video count and the upgrade
/// levels.
/// </summary>
public class PetData
{
	#region Properties
	public static int petNumber{ get; private set; }
	public static string petName{ get; private set; }
	#endregion
	/// <summary>
	/// These are seven upgrade levels, one per UpgradeType handled in GetUpgradeLevel and Upgrade.
	/// Each is saved under "UpgradeLevel" followed by the enum name, for example
	/// "UpgradeLevelWallet".
	/// </summary>
	public static int walletLevel {get; private set;}
	public static int stomachLevel {get; private set;}
	public static int feelingsLevel {get; private set;}
	public static int sleepLevel { get; private set; }
	public static int hygeneLevel { get; private set; }
	public static int expLevel { get; private set; }
	public static int extraCoinLevel { get; private set; }

	#region Variables
	private const string PREF_PET_NUMBER 			= "PetNumber";
	private const string PREF_PET_NAME 				= "PetName";
	/// <summary>
	/// PREF_PET_LEVEL and PREF_PET_EXP are read by nothing here; only WipeData uses them, to delete
	/// their keys.
	/// </summary>
	private const string PREF_PET_LEVEL 			= "PetLevel";
	private const string PREF_PET_EXP 				= "PetExp";
	private const string PREF_REWARD_VIDEO_USAGE	= "RewardVideoUsage";
	private const string PREF_UPGRADE_LEVEL			= "UpgradeLevel";

	/// <summary>
	/// Holds the remaining reward-video revives. ResetReviveFromVideoReward sets it to
	/// Constants.MAX_VIDEO_REVIVE, and each ConsumeRewardVideo call lowers it by one. It loads as 0
	/// when no value was ever saved.
	/// </summary>
	public static int rewardVideoUsageCount { get; private set; }
	#endregion

	#region Methods
	public static void UpdatePetNumber ()
	{
		petNumber++;
		Write();
	}

	public static void ResetReviveFromVideoReward ()
	{
		rewardVideoUsageCount = Constants.MAX_VIDEO_REVIVE;
		Write();
	}

	public static void ConsumeRewardVideo ()
	{
		rewardVideoUsageCount--;
		Write();
	}

	/// <summary>
	/// Maps an UpgradeType to its level; a value not listed logs a message and reads as 0.
	/// </summary>
	public static int GetUpgradeLevel (UpgradeType uType)
	{
		switch (uType) {
		  case UpgradeType.ExpUp: return expLevel;
		  case UpgradeType.ExtraCoin: return extraCoinLevel;
		  case UpgradeType.Feelings: return feelingsLevel;
		  case UpgradeType.Hygene: return hygeneLevel;
		  case UpgradeType.Sleeping: return sleepLevel;
		  case UpgradeType.Stomach: return stomachLevel;
		  case UpgradeType.Wallet: return walletLevel;
		  default: 
				UnityEngine.Debug.Log ("UpgradeType " + uType + " was not found!");
				return 0;
		}
	}

	/// <summary>
	/// Adds lvl, default 1, to the matching level. A type not listed changes nothing but is still
	/// saved. For example, Wallet at 2 with Upgrade(Wallet, 2) saves 4.
	/// </summary>
	public static void Upgrade (UpgradeType uType, int lvl=1)
	{
		switch (uType) {
		case UpgradeType.ExpUp: expLevel+=lvl; break;
		case UpgradeType.ExtraCoin: extraCoinLevel+=lvl; break;
		case UpgradeType.Feelings: feelingsLevel+=lvl; break;
		case  UpgradeType.Hygene: hygeneLevel+=lvl; break;
		case UpgradeType.Sleeping: sleepLevel+=lvl; break;
		case UpgradeType.Stomach: stomachLevel +=lvl; break;
		case UpgradeType.Wallet: walletLevel+=lvl; break;
		}

		Write();
	}
	private static void Write ()
	{
		UnityEngine.PlayerPrefs.SetInt (PREF_PET_NUMBER,petNumber);
		UnityEngine.PlayerPrefs.SetString (PREF_PET_NAME,petName);
		UnityEngine.PlayerPrefs.SetInt (PREF_REWARD_VIDEO_USAGE,rewardVideoUsageCount);
		// Goes through every UpgradeType value, so a type missing from GetUpgradeLevel is saved as
		// 0.
		foreach (UpgradeType uType in Enum.GetValues (typeof(UpgradeType)))
			UnityEngine.PlayerPrefs.SetInt (PREF_UPGRADE_LEVEL + uType, GetUpgradeLevel (uType));
	}

	public static void Load ()
	{
		// On a first run the defaults are pet number 1, a fixed default name, a reward-video count
		// of 0 and every upgrade level at 0.
		petNumber = UnityEngine.PlayerPrefs.GetInt (PREF_PET_NUMBER,1);
		petName = UnityEngine.PlayerPrefs.GetString(PREF_PET_NAME, "Brian");
		rewardVideoUsageCount = UnityEngine.PlayerPrefs.GetInt (PREF_REWARD_VIDEO_USAGE,0);
		walletLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.Wallet,0);
		stomachLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.Stomach,0);
		feelingsLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.Feelings,0);
		sleepLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.Sleeping,0);
		hygeneLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.Hygene,0);
		expLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.ExpUp,0);
		extraCoinLevel = UnityEngine.PlayerPrefs.GetInt (PREF_UPGRADE_LEVEL + UpgradeType.ExtraCoin,0);
	}

	public static void WipeData ()
	{
		// Removes each of the five named keys that exists.
		if (UnityEngine.PlayerPrefs.HasKey(PREF_PET_NUMBER)){
			UnityEngine.PlayerPrefs.DeleteKey(PREF_PET_NUMBER);
		}

		if (UnityEngine.PlayerPrefs.HasKey(PREF_PET_NAME)){
			UnityEngine.PlayerPrefs.DeleteKey(PREF_PET_NAME);
		}
		
		if (UnityEngine.PlayerPrefs.HasKey(PREF_PET_LEVEL)){
			UnityEngine.PlayerPrefs.DeleteKey(PREF_PET_LEVEL);
		}
		
		if (UnityEngine.PlayerPrefs.HasKey(PREF_PET_EXP)){
			UnityEngine.PlayerPrefs.DeleteKey(PREF_PET_EXP);
		}

		if (UnityEngine.PlayerPrefs.HasKey(PREF_REWARD_VIDEO_USAGE)){
			UnityEngine.PlayerPrefs.DeleteKey(PREF_REWARD_VIDEO_USAGE);
		}


	}

	/// <summary>
	/// An instance method that reports the static values, so every instance prints the same text.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[PetID={0}, Name={1}, walletLevel={2}, stomachLevel={3}, feelingsLevel={4}]",petNumber,petName,walletLevel,stomachLevel, feelingsLevel); 
	}

	/// <summary>
	/// True only when all seven upgrade levels are at least 4.
	/// </summary>
	public static bool allFullyUpgraded {
		get { 
			if (walletLevel>=4&&stomachLevel>=4&&feelingsLevel>=4&&sleepLevel>=4&&hygeneLevel>=4&&expLevel>=4&&extraCoinLevel>=4){
				return true;
			}
			return false;
		}
	}
	#endregion
}
