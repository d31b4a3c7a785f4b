/*
 * Kills the pet with the X key and checks what follows: the diagnosis screen, the death photos,
 * the saved death, revive by coins or video, a new pet paid for with a life, and the ending panel.
 * Most tests boot in-process and share static managers such as MoneyManager and BuyPetManager, so
 * values left by one test can carry into the next unless they are reset. Player.AdvanceClock moves
 * the game clock so that timed refills can be checked without real waiting.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Death, the death screen, revive by coins or video, a new pet from the lives, and the ending panel.
public class DeathTests
{
	// From the start: the tutorials skipped (the top bar's button, which reloads), then the X key kills the pet and the death screen comes up.
	static string BootPastTutorialAndDie()
	{
		// Act runs the steps in order. The two-second waits let the scene settle before the skip
		// button and before the X key, and "wait 4" gives the death screen time to come up.
		string data = GameHarness.Boot();
		GameHarness.Act("wait 2", "click UITop OnSkipTutorialClick", "wait 2", "key X", "wait 4");
		Assert.Equal(State.Dead, StateManager.currentState);
		return data;
	}

	/// <summary>
	/// The pattern matches only photos taken at death, not the start photo 1I0.png.
	/// </summary>
	static string[] DeathPhotos(string data) { return Directory.GetFiles(data, "*death_*.png"); }

	[Fact]
	public void ThePetDiesToTheDeathScreenAndARestartReplaysTheDeath()
	{
		string data = GameHarness.NewDataFolder();
		string first = GameHarness.RunProgram(data, "wait 3\nkey X\nwait 4\nquit\n");
		Assert.Contains("_diagnosisTitle: Concussion", first);
		Assert.Contains("_diagnosisLabel: Brian's brain is very vulnerable.", first);
		// Each death writes five screenshots. The pattern counts them across the whole first run.
		Assert.Equal(5, Regex.Matches(first, @"\[Screenshot\] .*death_").Count);
		Assert.Contains("page begin Dead", first);
		Assert.Contains("_reviveLabel: Free Revive", first);
		// The cause of death is saved to PlayerPrefs, which is why the second run opens straight
		// onto the same diagnosis.
		Assert.Contains("\"PetDead\": \"Concussion\"", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));

		// During the tutorial the revive is free; the needs come back once the new handbook page is read.
		string second = GameHarness.RunProgram(data, "wait 4\nclick UIDiagnosis ShowRevivePanel\nclick UIBottom OnHandbookButtonClick\nclick UIHandbook OnHideHandbookClick\nwait 60\nquit\n");
		Assert.Contains("_diagnosisTitle: Concussion", second);
		Assert.Contains("page begin Dead", second);
		// Everything before "I'M ALIVE!" belongs to the replayed death. No new death photos may
		// appear there, because a replayed death does not retake them.
		int revived = second.IndexOf("_statsLabel: I'M ALIVE!");
		Assert.DoesNotContain("death_", second.Substring(0, revived));
		string afterRevive = second.Substring(revived);
		Assert.Matches(@"_statsLabel: (Bored|Dirty|Tired|HUNGRY)", afterRevive);
		Assert.DoesNotContain("[Exception]", first + second);
	}

	[Fact]
	public void ACoinReviveBringsThePetBackOnlyWithEnoughCoins()
	{
		string data = BootPastTutorialAndDie();
		// Coins left in the process's statics by an earlier test are spent first.
		if (MoneyManager.coins > 0) MoneyManager.SpendCurrency(new Cost(CurrencyType.Coin, MoneyManager.coins));
		Assert.NotEmpty(DeathPhotos(data));
		GameHarness.Act("click UIDiagnosis ShowRevivePanel");
		// The price is read from MoneyManager rather than written as a number, so the test still
		// holds if the revive cost changes.
		int cost = MoneyManager.reviveCost;
		Assert.Equal(cost.ToString(), GameHarness.Label("_payReviveLabel"));

		GameHarness.Act("click UIDiagnosis ReviveWithPoop", "click UIMessageBox OnOkClick", "wait 1");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		Assert.Equal(State.Dead, StateManager.currentState);

		// Adding cost + 5 leaves exactly 5 after paying. The trailing newline in the check tells 5
		// apart from a label such as 50.
		MoneyManager.AddCoins(cost + 5);
		GameHarness.Act("click UIMessageBox OnCancelClick", "click UIDiagnosis ReviveWithPoop", "click UIMessageBox OnOkClick", "wait 1");
		Assert.Equal("I'M ALIVE!", GameHarness.Label("_statsLabel"));
		Assert.Contains("_statsLabel: I'm Pooping!", GameHarness.Log);
		Assert.Equal(State.Game, StateManager.currentState);
		Assert.Contains("_coinValueLabel: 5\n", GameHarness.Log);
		// A successful revive removes the death photos and the saved death key.
		Assert.Empty(DeathPhotos(data));
		Assert.False(PlayerPrefs.HasKey("PetDead"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void AVideoReviveNeedsAVideoReviveLeft()
	{
		BootPastTutorialAndDie();
		// The first pet has none (PetData.Load defaults RewardVideoUsage to 0); a new pet gets 3.
		GameHarness.Act("click UIDiagnosis ShowRevivePanel");
		// "Not Available" means the video button does nothing, so the pet stays dead.
		Assert.Equal("Not Available", GameHarness.Label("_videoReviveLabel"));
		GameHarness.Act("click UIDiagnosis WatchVideoToRevive", "wait 1");
		Assert.Equal(State.Dead, StateManager.currentState);

		// After the reload the video's handlers are not doubled: one revive, one use.
		GameHarness.Act("click UIDiagnosis NewGame", "wait 3", "key X", "wait 4", "click UIDiagnosis ShowRevivePanel");
		// The new pet starts with three video revives, so the button now offers one.
		Assert.Equal("Free Revive", GameHarness.Label("_videoReviveLabel"));
		// The revives are counted before the click, so the count shows exactly one more. Two more
		// would mean the handlers were subscribed again after the reload.
		int revives = Regex.Matches(GameHarness.Log, "page begin Revive").Count;
		GameHarness.Act("click UIDiagnosis WatchVideoToRevive", "wait 1");
		Assert.Equal("I'M ALIVE!", GameHarness.Label("_statsLabel"));
		Assert.Equal(State.Game, StateManager.currentState);
		Assert.Equal(revives + 1, Regex.Matches(GameHarness.Log, "page begin Revive").Count);
		// Three minus the one just used leaves 2.
		Assert.Equal(2, PlayerPrefs.GetInt("RewardVideoUsage"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ANewPetSpendsALifeAndStartsOverAfterTheReload()
	{
		string data = BootPastTutorialAndDie();
		// The lives are read before NewGame, which is expected to spend exactly one.
		int lives = BuyPetManager.allowableBuyPetCount;
		ScoreManager.AddScore(12);
		// The poop meter is set to 4 here so the test can check, after the reload, that it comes
		// back as 4/30 and not 8/30.
		ClutterManager.UpdatePoopMeter(4);
		Assert.NotEqual("0/50", GameHarness.Label("_scoreLabel"));
		Assert.Equal("4/30", GameHarness.Label("_poopBoostLabel"));

		GameHarness.Act("click UIDiagnosis NewGame", "wait 3");
		Assert.Contains("page begin NewGame", GameHarness.Log);
		Assert.Equal("x" + (lives - 1), GameHarness.Label("_remainingPetCountLabel"));
		Assert.Equal(State.Game, StateManager.currentState);
		// The pet number goes from 1 to 2, while the score and the level start over.
		Assert.Equal(2, PetData.petNumber);
		Assert.Equal("Hi I'm Brian", GameHarness.Label("_statsLabel"));
		Assert.Equal("0/50", GameHarness.Label("_scoreLabel"));
		Assert.Equal(1, LevelManager.petLevel);
		// The world starts over as a fresh one: an obstacle of the tutorial range is placed again.
		Assert.True(Object.FindObjectOfType<ObstacleLand>().transform.position.x <= 100);
		// The saved meter is carried over once, not added to the old scene's value.
		Assert.Equal("4/30", GameHarness.Label("_poopBoostLabel"));
		Assert.Empty(DeathPhotos(data));
		Assert.Equal(3, PlayerPrefs.GetInt("RewardVideoUsage"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void WithNoLifeLeftTheShopOpensAndLivesRefillEvery15Minutes()
	{
		string data = BootPastTutorialAndDie();
		// Subtracting 10 leaves no life, so NewGame cannot buy a pet.
		BuyPetManager.UpdateAllowableBuyPetCount(-10);
		GameHarness.Act("click UIDiagnosis NewGame", "wait 2");
		Assert.Equal("NO MORE LIVES", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick", "wait 1");
		// OK on the "no more lives" box centers the shop on its ComboShop page, and the state
		// stays Dead.
		Assert.Equal("ComboShop", Object.FindObjectOfType<UICenterOnChild>().centeredObject.name);
		Assert.Equal(State.Dead, StateManager.currentState);
		Assert.DoesNotContain("page begin NewGame", GameHarness.Log);

		// One refill period is 900 s, so advancing the clock by that much gives one life.
		Player.AdvanceClock(900);
		GameHarness.Act("wait 2");
		Assert.Equal("x1", GameHarness.Label("_remainingPetCountLabel"));

		// Time away: the next refill was due 200 s ago, so one life now and the next 700 s on.
		GameHarness.Act("quit");
		// The next refill time is stored as DateTime.ToBinary text. Setting it 200 s in the past
		// before booting makes the load grant the overdue life, which gives x2.
		PlayerPrefs.SetString("NextAllowableBuyPetTime", System.DateTime.Now.AddSeconds(-200).ToBinary().ToString());
		PlayerPrefs.Save();
		GameHarness.Boot(data);
		GameHarness.Act("wait 4");
		Assert.Equal("x2", GameHarness.Label("_remainingPetCountLabel"));
		// The next refill is due 900 - 200 = 700 s after loading. After 300 s nothing has changed;
		// 400 s more reaches 700 and gives x3.
		Player.AdvanceClock(300);
		GameHarness.Act("wait 2");
		Assert.Equal(2, BuyPetManager.allowableBuyPetCount);
		Player.AdvanceClock(400);
		GameHarness.Act("wait 2");
		Assert.Equal("x3", GameHarness.Label("_remainingPetCountLabel"));
	}

	[Fact]
	public void LivesBackToFiveLeaveNoRefillTickBehind()
	{
		BootPastTutorialAndDie();
		// After subtracting 6, NewGame spends one more life and leaves 3. Two periods of 900 s
		// then bring the count to 5.
		BuyPetManager.UpdateAllowableBuyPetCount(-6);
		GameHarness.Act("click UIDiagnosis NewGame", "wait 3");
		Assert.Equal(3, BuyPetManager.allowableBuyPetCount);
		Player.AdvanceClock(900);
		GameHarness.Act("wait 2");
		Player.AdvanceClock(900);
		GameHarness.Act("wait 2");
		Assert.Equal(5, BuyPetManager.allowableBuyPetCount);
		// This reads the private static everySecondUpdate delegate by reflection. It checks that
		// the refill check was unsubscribed once the lives reached 5.
		var tick = (System.Delegate)typeof(TimeManager).GetField("everySecondUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.DoesNotContain(tick.GetInvocationList(), d => d.Method.Name == "CheckNextAllowableBuyPetTime");
	}

	[Fact]
	public void ARevivedPetTakesTheEndingPanelAndItsMaskAway()
	{
		GameHarness.Boot();
		// The menu is opened before the X key, so the death happens behind the menu.
		GameHarness.Act("wait 2", "click UITop OnSkipTutorialClick", "wait 2", "click UIBottom OnGameMenuButtonClick", "key X", "wait 4");
		GameHarness.Act("click UIMenu OnBackToGameButtonClick", "click UIEndingPanel ShowEndingPanel");
		// The ending panel's mask is the thing that a revive has to hide again.
		Assert.True(GameHarness.Shown("UIEndingPanel/maskGO"));
		MoneyManager.AddCoins(MoneyManager.reviveCost);
		GameHarness.Act("click UIDiagnosis ShowRevivePanel", "click UIDiagnosis ReviveWithPoop", "click UIMessageBox OnOkClick", "wait 1");
		Assert.Equal(State.Game, StateManager.currentState);
		Assert.False(GameHarness.Shown("UIEndingPanel/_scorePanelGO"));
		Assert.False(GameHarness.Shown("UIEndingPanel/maskGO"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void BackToTheGameWithADeadPetShowsTheEndingPanel()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 2", "click UITop OnSkipTutorialClick", "wait 2", "click UIBottom OnGameMenuButtonClick", "key X", "wait 4");
		// The click is made while the menu is still open, so no ending panel fills in and its
		// lives label stays null.
		GameHarness.Act("click UIEndingPanel ShowEndingPanel");
		Assert.Null(GameHarness.Label("_testTubeCountLabel"));

		// Going back to the game with a dead pet enters GameEnd. The panel then shows the pet
		// number, the score and the remaining lives.
		GameHarness.Act("click UIMenu OnBackToGameButtonClick", "click UIEndingPanel ShowEndingPanel");
		Assert.Equal(State.GameEnd, StateManager.currentState);
		Assert.Equal("1", GameHarness.Label("_petNumberLabel"));
		Assert.Equal(ScoreManager.currentScore.ToString(), GameHarness.Label("_scoreLabel"));
		Assert.Equal("x" + BuyPetManager.allowableBuyPetCount, GameHarness.Label("_testTubeCountLabel"));
		Assert.Empty(GameHarness.Exceptions);
	}
}
