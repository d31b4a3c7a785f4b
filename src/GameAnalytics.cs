/*
 * Reports gameplay and purchase analytics through the Umeng SDK. Start registers the app key and a
 * fixed channel and signs in with the device identifier, and the static methods then send page
 * views, named events, bonus grants, item use and payments. Most events attach a dictionary
 * holding the applied mutation count plus owned syringes and travelled distance, both turned into
 * ranges by NumberToCategoryString.
 */
using UnityEngine;
using System.Collections.Generic;

using Umeng;

public class GameAnalytics : MonoBehaviour
{
	#region Exposed Variables
	[SerializeField]
	private string _appKey = "YOUR_UMENG_APP_KEY";
	#endregion
	
	/// <summary>
	/// Ascending bucket bounds: an owned count of 7 reports as "5-10", and 200 or more reports as
	/// "200+".
	/// </summary>
	private readonly static int[] NUM_OWNED_SYRINGE_CATEGORIES = new[] {5, 10, 15, 20, 25, 30, 40, 50, 75, 100, 125, 150, 200};
	private readonly static int[] DISTANCE_CATEGORIES = new[] {5, 10, 25, 50, 100, 150, 200, 250, 300, 400, 500, 750, 1000, 1250, 1500, 2000, 5000, 10000};

	private string _channel { get { return "GooglePlay"; } }
	/// <summary>
	/// Every payment is tagged with this same pay source.
	/// </summary>
	private static GA.PaySource paySource { get { return GA.PaySource.Source9 ; } }
	#region Monobehavior Callback
	private void Start()
	{
		Analytics.StartWithAppKeyAndChannelId(_appKey, _channel);
		Analytics.SetLogEnabled(false);
		Umeng.GA.ProfileSignIn(SystemInfo.deviceUniqueIdentifier);// set UMUser ID, CustomID type is your user ID
	}
	
	public void OnApplicationQuit()
	{
		Analytics.onKillProcess(); // this function for android use
	}
	#endregion
	
	#region PageView
	public static void EndPage(State state)
	{
		Analytics.PageEnd(state.ToString());
	}
	
	public static void BeginPage(State state)
	{
		Analytics.PageBegin(state.ToString());
	}
	#endregion
	
	
	#region Events
	public static void NewInstallEvent()
	{
		Analytics.Event("install");
	}
	
	public static void CompleteTutorialEvent(int tutorialId)
	{
		Analytics.Event("tutorial_" + tutorialId);
	}
	
	public static void BuySyringesEvent (int mutationId, int curCoins, int cost)
	{
		// basicDataDict builds a new dictionary on each read, so the syringe key added here stays
		// local to this event.
		var dataDict = basicDataDict;
		dataDict.Add("syringe", "" + mutationId);
		
		Analytics.Event("buy_syringes", dataDict, curCoins);
		
		// The coin cost is also recorded as item use under the same "Syringes" + id name that
		// UseSyringesEvent uses.
		UseCoinsBuySyringes (mutationId, cost);
	}
	
	public static void UseSyringesEvent (int mutationId, int curCoins, int cost)
	{
		var dataDict = basicDataDict;
		dataDict.Add("syringe", "" + mutationId);
		
		Analytics.Event("use_syringes", dataDict, curCoins);
		
		UseItems ("Syringes" + mutationId, 1, cost);
	}
	
	public static void BuyFinishEvolutionEvent (int curCoins, int cost)
	{
		var dataDict = basicDataDict;
		
		Analytics.Event("buy_evolution", dataDict, curCoins);
		
		UseCoinsBuyFinishEvolution(cost);
	}
	
	public static void ShowAlbumShareEvent()
	{
		var dataDict = basicDataDict;
		Analytics.Event("share_album", dataDict);
	}
	
	/// <summary>
	/// The bonus methods differ only in source: video ads use Source2, the tutorial Source3, the
	/// skinner box Source4, and reward boxes Source5 for both coins and items.
	/// </summary>
	public static void BonusCoinsVideoAd(int coins)
	{
		GA.Bonus(coins, GA.BonusSource.Source2);
	}
	
	public static void BonusCoinsTutorial(int coins)
	{
		GA.Bonus(coins, GA.BonusSource.Source3);
	}
	
	public static void BonusCoinsSkinnerBox(int coins)
	{
		GA.Bonus(coins, GA.BonusSource.Source4);
	}
	
	public static void BonusCoinsRewardBox(int coins)
	{
		GA.Bonus(coins, GA.BonusSource.Source5);
	}
	
	public static void BonusItemRewardBox(string item, int amount, double price)
	{
		GA.Bonus(item, amount, price, GA.BonusSource.Source5);
	}
	#endregion
	
	#region Private Methods
	private static void UseCoinsBuySyringes (int id, int coins)
	{
		GA.Use ("Syringes"+id, 1, coins);
	}
	
	private static void UseCoinsBuyFinishEvolution (int coins)
	{
		GA.Use("FinishEvolution", 1, coins);
	}

	private static void UseItems(string item, int amount, double price)
	{
		GA.Use(item, amount, price);
	}
	#endregion
	
	#region Private Properties
	private static Dictionary<string, string> basicDataDict
	{
		get
		{
			var dict = new Dictionary<string, string>();
			dict.Add("num_muatations", numMutationsString);
			dict.Add("num_syringes", numOwnedSyringesString);
			dict.Add("distance", distanceString);
			
			return dict;
		}
	}
	
	private static string numMutationsString
	{
		get { return "" + MutationManager.appliedMutationCount; }
	}
	
	private static string numOwnedSyringesString
	{
		get { return GameAnalytics.NumberToCategoryString(SyringeManager.ownedSyringeCount, NUM_OWNED_SYRINGE_CATEGORIES); }
	}
	
	private static string distanceString
	{
		// Distance is rounded to the nearest integer before bucketing, so 4.6 becomes 5 and lands
		// in "5-10".
		get { return GameAnalytics.NumberToCategoryString(Mathf.RoundToInt(MyPet.distance), DISTANCE_CATEGORIES); }
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Walks the bounds in order and returns the first range whose upper bound exceeds i, with the
	/// lower bound inclusive; anything below the first bound, negatives included, reports as "0-"
	/// plus that bound, and an empty array yields "0+".
	/// </summary>
	private static string NumberToCategoryString (int i, int[] categories)
	{
		int prevCategory = 0;
		foreach (var category in categories)
		{
			if (i < category)
			{
				return string.Format( "{0}-{1}", prevCategory, category);
			}
			prevCategory = category;
		}
		return string.Format( "{0}+", prevCategory);
	}
	#endregion

	#region Umeng IAP time! yay!
	/// <summary>
	/// IAP #1
	/// 3000 coins -> 3.99 dollars
	/// 20000 coins -> 14.99 dollars
	/// Any other amount -> 0.99 dollars
	/// </summary>
	/// <param name="numCoins">Number coins.</param>
	public static void IAPCoins(int numCoins)
	{
		// The event name embeds the amount, so each coin pack appears as its own event, such as
		// buy_coins_3000.
		Analytics.Event("buy_coins_"+numCoins, basicDataDict);
		float cost = 0.99f;
		switch(numCoins)
		{
			case 3000: 
				cost = 3.99f;
			break;
			case 20000:
				cost = 14.99f;
			break;
		}
		
		GA.Pay(cost, paySource, numCoins);
	}
	
	/// <summary>
	/// Buys the unlimited syringes IAP
	/// </summary>
	public static void IAPUnlimited()
	{
		Analytics.Event("buy_unlimited", basicDataDict);
		
		GA.Pay(3.99f, paySource, "Unlimited", 1, 0); // $3.99, 1 Unlimited syringes, no coins quantity
	}
	
	/// <summary>
	/// Buys the Special IAP
	/// </summary>
	public static void IAPSpecial()
	{
		Analytics.Event("buy_special", basicDataDict);
		
		GA.Pay(3.99f, paySource, "Special", 1, 0); // $3.99, 1 Special item, no coins quantity
	}
	#endregion
}
