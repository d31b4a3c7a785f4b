/*
 * Holds the player's coin and gem balances and saves them after each change: coins through
 * GameSaveManager under "coins", gems in PlayerPrefs. Load must run first to fill the balances and
 * refresh the money UI. AddCoins and SpendCurrency then change the balances, update the UI and
 * call Write. The derived properties compute the revive price from mutation counts, the coin
 * multiplier from pet level, upgrades and habit mode, and the wallet cap from the wallet level.
 */
using UnityEngine;

public class MoneyManager
{
    private const int DEFAULT_COINS = 0;

    private const int DEFAULT_GEMS = 0;

    private const string GAMESAVE_COINS = "coins";

    private const string PREF_COINS = "PetCoins";

    private const string PREF_GEMS = "PetGems";

    public static int coins
    {
        get;
        private set;
    }

    public static int gems
    {
        get;
        private set;
    }

    /// <summary>
    /// Each limb costs REVIVE_LIMB_COST, and the mutation count minus limbs plus one is charged at
    /// REVIVE_BODYPART_COST each. With 2 limbs and 5 mutations, cost = 2 × LIMB + (5 - 1) ×
    /// BODYPART.
    /// </summary>
    public static int reviveCost
    {
        get
        {
            var limbParts = MutationManager.getLimbMutationCount;
            var cost = limbParts * Constants.REVIVE_LIMB_COST;
            var leftOverParts = (MutationManager.getMutationCount - (limbParts - 1));
            cost += leftOverParts * Constants.REVIVE_BODYPART_COST;
            return cost;
        }
    }

    /// <summary>
    /// Level 8 and up gives 3. Levels 4 to 7 depend on extraCoinLevel: 4 or more gives 3, 1 to 3
    /// gives 2 and below 1 gives 1. Levels 2 and 3 give 2, and lower levels give 1. Efficient mode
    /// then adds 1, so level 5 with extraCoinLevel 2 in efficient mode gives 3.
    /// </summary>
    public static int coinMultiplier
    {
        get
        {
            int level = LevelManager.petLevel;
            int multiplier = 1;
            if (level >= 8)
            {
                multiplier = 3;
            }
            else if (level >= 4)
            {
                if (PetData.extraCoinLevel >= 4)
                {
                    multiplier = 3;
                }
                else if (PetData.extraCoinLevel >= 1)
                {
                    multiplier = 2;
                }
            }
            else if (level >= 2)
            {
                multiplier = 2;
            }
            if (HabitManager.efficientMode)
            {
                multiplier++;
            }
            return multiplier;
        }
    }

    /// <summary>
    /// Wallet levels 1 to 4 map to their own constants; any other level, including 0, uses
    /// DEFAULT_WALLET.
    /// </summary>
    public static int maxCoin
    {
        get
        {
            switch (PetData.walletLevel)
            {
                case 1:
                    return Constants.LV1_WALLET;
                case 2:
                    return Constants.LV2_WALLET;
                case 3:
                    return Constants.LV3_WALLET;
                case 4:
                    return Constants.LV4_WALLET;
                default:
                    return Constants.DEFAULT_WALLET;
            }
        }
    }

    /// <summary>
    /// The gems read has no explicit default, so a missing key yields 0.
    /// </summary>
    public static void Load()
    {
        coins = GameSaveManager.GetInt(GAMESAVE_COINS, DEFAULT_COINS, false);
        gems = PlayerPrefs.GetInt(PREF_GEMS);

        GameplayUIManager.UpdateMoney();
    }

    /// <summary>
    /// Zero and negative amounts are rejected with a warning, and nothing is added while
    /// GameEventManager.noMoney is set. Coins from poop skip the UI refresh but are still written.
    /// </summary>
    public static void AddCoins(int amount, bool fromPoop = false)
    {
        if (amount <= 0)
        {
            Debug.LogWarning("MoneySystem :: AddCoins - amount cannot be negative");
            return;
        }

        if(GameEventManager.noMoney)
        {
            return;
        }

        coins += amount;

        if (!fromPoop)
        {
            GameplayUIManager.UpdateMoney();
        }

        Write();
    }

    /// <summary>
    /// The coin is credited before the pop-up is created, so a missing prefab or PopUpItem loses
    /// only the visual, not the coin.
    /// </summary>
    public static void DoCoinPopUp(Vector3 spawnPos)
    {
        AddCoins(1, true);
         GameObject item = NGUITools.AddChild(UIPopUps.myGO, (GameObject)Resources.Load("Text/PoopUpUI"));
        if (item == null)
        {
            return;
        }
        PopUpItem popup = item.GetComponent<PopUpItem>();
        if (popup == null)
        {
            return;
        }
        popup.Init(spawnPos);
    }

    /// <summary>
    /// A cost equal to the balance counts as affordable; any currency type other than Coin is
    /// checked against gems.
    /// </summary>
    public static bool CheckCost(Cost cost)
    {
        if (cost.currencyType == CurrencyType.Coin)
        {
            if (cost.value > coins) return false;
            else return true;
        }
        else
        {
            if (cost.value > gems) return false;
            else return true;
        }
    }

    /// <summary>
    /// An unaffordable cost returns without change or message. The value is truncated to int before
    /// it is subtracted, and the UI refresh comes before Write.
    /// </summary>
    public static void SpendCurrency(Cost cost)
    {
        if (!CheckCost(cost))
        {
            return;
        }
        if (cost.currencyType == CurrencyType.Coin)
        {
            coins -= (int)cost.value;
        }
        else
        {
            gems -= (int)cost.value;
        }
        GameplayUIManager.UpdateMoney();
        Write();
    }

    private static void Write()
    {
        GameSaveManager.SetInt(GAMESAVE_COINS, coins, false);
        PlayerPrefs.SetInt(PREF_GEMS, gems);
    }

    /// <summary>
    /// Zeroes and saves coins only; gems and the UI are left as they were.
    /// </summary>
    public static void ResetCoins()
    {
        coins = 0;
        GameSaveManager.SetInt(GAMESAVE_COINS, coins, false);
    }
}
