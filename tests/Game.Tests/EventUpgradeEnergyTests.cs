/*
 * Covers four timed systems: the random events and their offers (declined, doubled by a video, or
 * paid for), upgrades with their timers and gem boosts, the energy bar and its shop, and walking
 * stamina. Helpers pick an event's good card and check that the game has returned to normal play.
 * Time is moved by Act waits or by Player.AdvanceClock, and coins are set through MoneyManager so
 * that each price can be checked against a known balance.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EventUpgradeEnergyTests
{
	/// <summary>
	/// This reads how full a bar sprite is, from 0 (empty) to 1 (full).
	/// </summary>
	static float Fill(string path) { return GameObject.Find(path).GetComponent<UISprite>().fillAmount; }

	// Waits for the next event (the R key brings it now), picks its good card and waits for the offer.
	static void NextEventOffer()
	{
		// The R key brings the next event at once. The good card is the one whose eventAlignment
		// is true.
		GameHarness.Act("key R", "wait 1");
		EventCardItemSlot good = UIEvent.instance.eventGrid.GetComponentsInChildren<EventCardItemSlot>().First(c => c.itemData.eventAlignment);
		GameHarness.Act("click " + good.name + " EventCardPressed", "wait 2");
		Assert.Equal(good.itemData.eventTitle, GameHarness.Label("selectionPanel/titleText"));
		Assert.True(GameHarness.Shown("AskForMoney/selectionPanel"));
	}

	static void AssertBackInGame()
	{
		// The last page line in the log must be the return to the game page, and neither the event
		// panel nor either offer panel may be left open.
		Assert.EndsWith("page begin Game", Player.LogLines.Last(l => l.StartsWith("[Umeng] page")));
		Assert.False(GameHarness.Shown("UIEvent/eventGO"));
		Assert.False(GameHarness.Shown("AskForMoney/selectionPanel"));
		Assert.False(GameHarness.Shown("AskForMoney/confirmPanel"));
		// A poop burst may carry the pet to its first reward, whose pop-up holds time until closed.
		if (GameHarness.Shown("UIProgressReward/_panelGO"))
			GameHarness.Act("click UIProgressReward OnHideClick");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnEventIsAcceptedDoubledByVideoOrPaidForAndTimeRunsOn()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		NextEventOffer();
		GameHarness.Act("click AskForMoney Cancel");
		AssertBackInGame();

		NextEventOffer();
		GameHarness.Act("click AskForMoney WatchVideo");
		Assert.Contains("rewarded", Player.LogLines.Last(l => l.StartsWith("[Chartboost]") || l.StartsWith("[UnityAds]")));
		AssertBackInGame();

		// The third event is the jackpot, paid for with coins.
		NextEventOffer();
		// In this order the third event is the jackpot.
		Assert.Equal("Jackpot", GameHarness.Label("selectionPanel/titleText"));
		MoneyManager.ResetCoins();
		GameHarness.Act("click AskForMoney ShowConfirm", "click AskForMoney PaidAction");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		// 150 coins minus the jackpot price leaves the 50 that is checked.
		MoneyManager.AddCoins(150);
		GameHarness.Act("click AskForMoney PaidAction");
		Assert.Equal("50", GameHarness.Label("_coinValueLabel"));
		Assert.Equal("I'm Pooping!", GameHarness.Label("_statsLabel"));
		AssertBackInGame();
	}

	[Fact]
	public void AnUpgradeIsListedBoughtFinishedBoostedAndKept()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 3");
		foreach (UpgradeType t in System.Enum.GetValues(typeof(UpgradeType)))
			Assert.Contains("nameLabel: " + t, GameHarness.Log);
		// The first level costs 100. With 600 coins, buying it leaves 500, and its timer shows
		// less than a minute.
		Assert.Equal("100[Poop]", GameHarness.Label("buttonSprite/priceLabel"));
		GameHarness.Act("click UIBottom OnGameMenuButtonClick", "click UIMenu ShowUpgradeMenu", "click Item DoUpgrade");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		MoneyManager.AddCoins(600);
		GameHarness.Act("click Item DoUpgrade", "wait 2");
		Assert.Equal("500", GameHarness.Label("_coinValueLabel"));
		Assert.StartsWith("Time Left \n00:00:5", GameHarness.Label("boostTimerLabel"));
		GameHarness.Act("wait 60");
		// Once the timer has run out, the next level is listed at 500.
		Assert.Equal("500[Poop]", GameHarness.Label("buttonSprite/priceLabel"));

		// The next level runs for five minutes; its boost costs gems, which the player lacks.
		GameHarness.Act("click UIMenu ShowUpgradeMenu", "click Item DoUpgrade", "click UIMenu ShowUpgradeMenu", "click UIUpgrade BoostPressed");
		Assert.Equal("Not enough Gem", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick", "wait 2", "quit");
		// The gems are written between runs, so the second session loads with 10 gems.
		PlayerPrefs.SetInt("PetGems", 10);

		string second = GameHarness.RunProgram(data, "wait 3\nclick UIBottom OnGameMenuButtonClick\nclick UIMenu ShowUpgradeMenu\nclick UIUpgrade BoostPressed\nwait 1\nquit\n");
		Assert.Contains("priceLabel: 500[Poop]", second);
		Assert.Contains("boostCostLabel: G10", second);
		// With the 10-gem boost paid, the following level is listed at 2.0K.
		Assert.Contains("priceLabel: 2.0K[Poop]", second);
	}

	[Fact]
	public void EnergyCountsDownIsBoughtAndKillsAtZero()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		// At 1800 s the bar is half full, so a full bar lasts 3600 s.
		Assert.InRange(Fill("_barGO/_energyBar"), 0.99f, 1f);
		Player.AdvanceClock(1800);
		GameHarness.Act("wait 1");
		Assert.InRange(Fill("_barGO/_energyBar"), 0.49f, 0.51f);

		GameHarness.Act("click UITop OnEnergyBarClick", "click UIEnergy1 BuyEnergyPressed");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		// The 100 coins added here are exactly the energy price, which the check of "0" confirms.
		MoneyManager.AddCoins(100);
		GameHarness.Act("click UIEnergy1 BuyEnergyPressed", "wait 1");
		Assert.Equal("0", GameHarness.Label("_coinValueLabel"));
		Assert.False(GameHarness.Shown("UIEnergy/_buyEnergyPanelGO"));
		Assert.Equal("Reminder", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Assert.InRange(Fill("_barGO/_energyBar"), 0.99f, 1f);

		// A full bar's 3600 s empties it and kills the pet. The shop then opens without its back
		// button, so it cannot be closed.
		Player.AdvanceClock(3600);
		GameHarness.Act("wait 5");
		Assert.Equal("No Energy!", GameHarness.Label("_diagnosisTitle"));
		Assert.True(GameHarness.Shown("UIEnergy/_buyEnergyPanelGO"));
		Assert.False(GameHarness.Shown("_buyEnergyPanelGO/backGO"));
	}

	// Energy running out opens the energy shop once, so it holds the pet once.
	[Fact]
	public void EnergyRunningOutOpensTheShopOnce()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		Player.AdvanceClock(3600);
		GameHarness.Act("wait 5");
		Assert.Equal("No Energy!", GameHarness.Label("_diagnosisTitle"));
		// pauseIndex is 1 because the shop opened only once and so held the pet only once.
		Assert.Equal(1, PetAI.pauseIndex);
	}

	[Fact]
	public void WalkingSpendsStaminaStopsAtZeroAndTheBarRefillsForCoins()
	{
		RunTests.WithALeg();
		Assert.Equal(1f, Fill("UIStaminaBar/_barSprite"));
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 2");
		// Two seconds of walking uses only a little stamina, leaving the bar between 0.99 and
		// 0.995.
		Assert.InRange(Fill("UIStaminaBar/_barSprite"), 0.99f, 0.995f);
		// A reward's amount goes to the bar; here it is taken away to reach the end of the bar sooner.
		StaminaManager.AddStamina(-296);
		GameHarness.Act("wait 4");
		Assert.False(MyPet.petMovement.isMoving);
		Assert.True(Fill("UIStaminaBar/_barSprite") <= 0);
		GameHarness.Act("click UIStaminaBar StaminaBarClick");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		// The refill costs 300, so 350 leaves 50.
		MoneyManager.AddCoins(350);
		GameHarness.Act("click UIStaminaBar StaminaBarClick");
		Assert.Equal("Refill Stamina for 300[Poop]?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick");
		Assert.Equal("50", GameHarness.Label("_coinValueLabel"));
		Assert.Equal(1f, Fill("UIStaminaBar/_barSprite"));
	}

	[Fact]
	public void WalkingOnAtZeroStaminaKeepsItAtZero()
	{
		RunTests.WithALeg();
		StaminaManager.AddStamina(-300);
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 2", "click UIActiveButtons OnMoveClick", "wait 2");
		// Walking twice at zero stamina must not save an expiration time, and the refill offer
		// stays the same.
		Assert.Equal(0, PlayerPrefs.GetInt("StaminaExpiration"));
		MoneyManager.AddCoins(350);
		GameHarness.Act("click UIStaminaBar StaminaBarClick");
		Assert.Equal("Refill Stamina for 300[Poop]?", GameHarness.Label("_simpleMessageLabel"));
	}
}
