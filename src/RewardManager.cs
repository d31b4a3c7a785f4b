/*
 * Builds a list of reward items, sends it to listeners, shows the reward pop-up and then grants
 * every item at once. SetProgressReward turns the pet's travelled distance into syringe or poop
 * rewards, or a first-time skinner unlock. SetBonusReward picks one item by a random roll. Both
 * fill the shared _rewardItems, and GainReward empties it after applying it, so a listener that
 * keeps the list sees it empty afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager {

	private const string PREF_FIRS_REWARD = "FirstReward";

	public static event UnityEngine.Events.UnityAction<List<RewardItem>> progressRewardEvent;
	public static event UnityEngine.Events.UnityAction<bool> toggleRewardEvent;

	private static RewardBox _rewardBox = null;
	private static BonusBox _bonusBox = null;
	private static List<RewardItem> _rewardItems = new List<RewardItem>();

	/// <summary>
	/// This is true until the key holds a positive value, which GainReward writes for a
	/// SkinnerUnlock item and UnlockFirstReward writes directly. ResetFirstReward deletes the key,
	/// which makes it true again.
	/// </summary>
	public static bool isFirstReward { get { return ( PlayerPrefs.GetInt( PREF_FIRS_REWARD, 0 ) <= 0 ); } }

	public static RewardBox rewardBox {
		get {
			// The scene search runs only while the cached value is null; a destroyed Unity object
			// also compares equal to null, so the search runs again.
			if ( _rewardBox == null ) {
				_rewardBox = Object.FindObjectOfType<RewardBox>();
			}
			return _rewardBox;
		}
		set {
			_rewardBox = value;
		}
	}

	public static BonusBox bonusBox {
		get {
			if ( _bonusBox == null ) {
				_bonusBox = Object.FindObjectOfType<BonusBox>();
			}
			return _bonusBox;
		}
		set {
			_bonusBox = value;
		}
	}

	public static void SetProgressReward() {
		// Pet movement is stopped before the rewards are computed, and nothing in this class turns
		// it back on.
		MyPet.petMovement.ToggleMove( false );
		bool next = true;

		_rewardItems.Clear();
		if ( isFirstReward ) {
			_rewardItems.Add( new RewardItem( RewardType.SkinnerUnlock, 1, 0 ) );
		}
		else {
			// Distances below 50 are raised to 50, so the first pass reaches at least the lowest
			// tier.
			float distance = Mathf.Clamp( MyPet.distance, 50f, Mathf.Infinity );

			// Each pass spends distance in the highest tier it reaches. For 950: amount 2 at the
			// 400 tier leaves 150, amount 1 at the 100 tier leaves 50, and amount 1 at the 50 tier
			// leaves 0, after which no tier matches and the loop ends.
			while ( next ) {
				next = false;
				int amount = 0;
				if ( distance >= 400f ) {
					// The amount is capped at 20 here, and at 100 and 200 in the lower tiers. For
					// a distance of 10000 the cap gives 20, which spends 8000 and leaves 2000 for
					// another pass.
					amount = ( int )Mathf.Clamp( distance / 400f, 1, 20 );
					Syringe item = SyringeManager.GetRandomSyringeByRarity( Rarity.Rare, amount );
					// A null or duplicate syringe retries the same tier without using up distance,
					// while a rare syringe is still unlisted (this tier lists only rare ones).
					if ( item == null || CheckRewardIDExist( item.mutationID ) ) {
						next = _rewardItems.Count < MutationDatabase.GetAllMutationByRarity( Rarity.Rare ).Count;
						continue;
					}
					distance -= amount * 400f;
					next = true;
					_rewardItems.Add( new SyringeRewardItem( item ) );
				}
				else if ( distance >= 100f ) {
					amount = ( int )Mathf.Clamp( distance / 100f, 1, 100 );
					Syringe item = SyringeManager.GetRandomSyringeByRarity( Rarity.Uncommon, amount * 1 );
					// Here a null or duplicate result leaves next false from the top of the pass,
					// so the loop ends and the remaining distance goes unspent.
					if ( item == null || CheckRewardIDExist( item.mutationID ) ) {
						continue;
					}
					distance -= amount * 100f;
					next = true;
					_rewardItems.Add( new SyringeRewardItem( item ) );
				}
				else if ( distance >= 50f ) {
					amount = ( int )Mathf.Clamp( distance / 50f, 1, 200 );
					float odd = Random.value;
					// Baby Mutation ( odd 90% )
					if ( odd <= 0.9f ) {
						Syringe item = SyringeManager.GetRandomSyringeByRarity( Rarity.Common, amount * 2 );
						if ( item == null || CheckRewardIDExist( item.mutationID ) ) {
							continue;
						}
						_rewardItems.Add( new SyringeRewardItem( item ) );
					}
					// Poop ( odd 10% )
					else {
						_rewardItems.Add( new RewardItem( RewardType.Poop, amount * 25, 1100 ) );
					}
					distance -= amount * 50f;
					next = true;
				}
				else if ( _rewardItems.Count >= 3 ) {
					break;
				}
			}
		}

		// Invoke event on UI
		if ( progressRewardEvent != null ) {
			progressRewardEvent( _rewardItems );
		}

		ToggleRewardPopUp();
        GainReward();
	}

	/// <summary>
	/// Matches on ID alone, whatever the reward type.
	/// </summary>
	private static bool CheckRewardIDExist( int rewardID = -1 ) {
		foreach ( RewardItem reward in _rewardItems ) {
			if ( reward.rewardID == rewardID ) {
				return true;
			}
		}
		return false;
	}

	public static void SetBonusReward() {
		_rewardItems.Clear();

		// Limb ( 5% )
		float odd = Random.value;
		// The thresholds are cumulative on one roll: a roll of 0.2 passes 0.05 and 0.15 and lands
		// in the Head branch.
		if ( odd <= 0.05f ) {
			Syringe item = SyringeManager.GetRandomSyringeByType( MutationType.Limb );
			_rewardItems.Add( new SyringeRewardItem( item ) );
		}
		// Wing ( 10% )
		else if ( odd <= 0.15f ) {
			Syringe item = SyringeManager.GetRandomSyringeByType( MutationType.Wing );
			_rewardItems.Add( new SyringeRewardItem( item ) );
		}
		// Head ( 15% )
		else if ( odd <= 0.3f ) {
			Syringe item = SyringeManager.GetRandomSyringeByType( MutationType.Head );
			_rewardItems.Add( new SyringeRewardItem( item ) );
		}
		// Leg ( 20% )
		else if ( odd <= 0.5f ) {
			Syringe item = SyringeManager.GetRandomSyringeByType( MutationType.Leg );
			_rewardItems.Add( new SyringeRewardItem( item ) );
		}
		// Poop
		else {
			// With int arguments, Random.Range excludes its upper bound, so this gives 1 to 30
			// poop.
			int amount = Random.Range( 1, 31 );
			_rewardItems.Add( new RewardItem( RewardType.Poop, amount ) );
		}

		// Invoke event on UI
		if ( progressRewardEvent != null ) {
			progressRewardEvent( _rewardItems );
		}

		ToggleRewardPopUp();
		GainReward();
	}

	/// <summary>
	/// Items are applied by type, and types with no case are skipped. The list is still cleared and
	/// 25 score is added on every call, even when the list is empty.
	/// </summary>
	public static void GainReward() {
		foreach ( RewardItem reward in _rewardItems ) {
			switch ( reward.rewardType ) {
			case RewardType.Life:
				GainLife( reward.amount );
				GameAnalytics.BonusItemRewardBox("Life",reward.amount,0);
				break;
			case RewardType.Syringe:
				// The as cast gives null for a plain RewardItem that carries RewardType.Syringe,
				// and then no syringe is added.
				SyringeRewardItem syringeReward = reward as SyringeRewardItem;
                if ( syringeReward != null ) {
                    SyringeManager.AddSyringe(syringeReward.syringe);
                }
                int buyValue = 0;
                if (syringeReward.syringe != null)
                    buyValue = Mathf.RoundToInt(SyringeManager.MutationTypeToBuyValue(syringeReward.syringe.mutationType));
                GameAnalytics.BonusItemRewardBox("Syringe" + syringeReward.syringe.mutationID, 1, buyValue);
				break;
			case RewardType.Stamina:
				GainStamina( reward.amount );
				break;
			case RewardType.Poop:
				MoneyManager.AddCoins( reward.amount, false );
				GameAnalytics.BonusCoinsRewardBox( reward.amount );
				break;
			case RewardType.SkinnerUnlock:
				SkinnerManager.UnlockSkinner();
				// Marks the first reward as taken, so later calls to SetProgressReward reward by
				// distance instead.
				PlayerPrefs.SetInt( PREF_FIRS_REWARD, 1 );
				break;
			}
		}
		_rewardItems.Clear();

		// Give bonus score
		ScoreManager.AddScore( 25, false );
	}

	public static void ShowRewardPopUp() {
		ToggleRewardPopUp();
	}

	public static void HideRewardPopUp() {
		ToggleRewardPopUp( false );
	}

	private static void ToggleRewardPopUp( bool show = true ) {
        if (toggleRewardEvent != null)
	    {
	        toggleRewardEvent(show);
	    }
        
	}

	public static void GainStamina( int amount ) {
        StaminaManager.AddStamina(amount);
	}
    public static void GainPoop( int amountOfPoop )
    {
        MoneyManager.AddCoins( amountOfPoop, true );
        GameAnalytics.BonusCoinsSkinnerBox( amountOfPoop );

        // The coins are already added before this point, so a missing prefab or component only
        // skips the pop-up.
        GameObject go = NGUITools.AddChild( UIPopUps.myGO, ( GameObject )Resources.Load( "Text/PoopUpUI" ) );
        if ( go == null ) {
            return;
        }

        PopUpItem popUP = go.GetComponent<PopUpItem>();
        if ( popUP == null ) {
            return;
        }

        popUP.Init( SkinnerBox.instance.transform.position );
    }
	public static void GainClothes( int id ) {
	}

	public static void GainRandomClothes() {
	}
  
	public static void GainLife( int amount = 1 ) {
        BuyPetManager.UpdateAllowableBuyPetCount(amount);
	}

    public static void GainRandomCommonLeg(int charge = 1, bool isFree = true, bool fromSkinner = true)
    {
        SyringeManager.GainRandomSyringeByTypeAndRarity(MutationType.Leg, Rarity.Common, charge, isFree, fromSkinner);
    }

	public static void GainRandomSyringeByRarity( Rarity rarity, int charge = 1, bool isFree = false, bool fromSkinner = true ) {
		SyringeManager.GainRandomSyringeByRarity( rarity, charge, isFree ,fromSkinner );
	}
	public static void GainBetterSkinnerBox() {
	}

	public static void DoTenMinsAwesome() {
	}

	public static void GainUnlimitedLife() {
	}

	public static void GainUnlimitedSlot() {
	}

	public static void ResetFirstReward() {
		PlayerPrefs.DeleteKey( PREF_FIRS_REWARD );
	}

	public static void UnlockFirstReward() {
		PlayerPrefs.SetInt( PREF_FIRS_REWARD, 1 );
	}
}
