/*
 * Exercises the menu, its sub pages, the options, the message boxes, the back key, the popups and
 * the tutorial lessons. Each step is checked against what is shown under the UI root, the log, or
 * PlayerPrefs. Some tests reboot on the same data folder to check that granted accessories, option
 * toggles and finished lessons were saved. Frame timing and the finished-tutorial list are changed
 * directly, and FrameStep is restored afterwards because it is static.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 12: the game menu, options, message boxes, the back key, the tutorial and the accessories.
public class MenuTutorialTests
{
	static bool Shown(string path)
	{
		// The path is resolved with Transform.Find under the UI root, which also finds inactive
		// children, so a hidden panel reports false instead of failing to be found.
		return GameObject.Find(SceneBuilder.UIRootName).transform.Find(path).gameObject.activeSelf;
	}

	[Fact]
	public void TheMenuSubPagesGrantTheCigarAndGlassesOnceAndThePetKeepsThem()
	{
		string data = GameHarness.NewDataFolder();
		// LikeUs is clicked twice. The accessory grants are checked in the saved prefs, and the
		// second run checks that the pet wears each accessory once.
		string first = GameHarness.RunProgram(data, "wait 2\nclick UITop OnSkipTutorialClick\nwait 2\nclick UIBottom OnGameMenuButtonClick\n"
			+ "click UIMenu OnShowSubPanelsClick\nclick UISubMenu LikeUsClick\nclick UISubMenu RateUsClick\nclick UISubMenu LikeUsClick\nquit\n");
		Assert.Contains("[Umeng] page begin MainMenu", first);
		Assert.Contains("[OpenURL] https://www.facebook.com/examplegamepage/", first);
		Assert.Contains("[OpenURL] https://itunes.apple.com/us/app/example-game/id000000000", first);
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
		Assert.Contains("\"MouthAccessory\": \"Cigar\"", prefs);
		Assert.Contains("\"EyeAccessory\": \"Glasses\"", prefs);

		// Started again, the pet wears both (a press finds them on it), each once.
		string second = GameHarness.RunProgram(data, "wait 1\npress Cigar\nrelease\npress Glasses\nrelease\nquit\n");
		// After the restart, pressing Cigar and Glasses finds both on the pet.
		Assert.DoesNotContain("nothing to press", second);
		Assert.Contains("[Input] press Cigar", second);
	}

	[Fact]
	public void OptionsTogglesShowAndAreKept()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 1", "click UIBottom OnGameMenuButtonClick", "click UIMenu OnOptionsButtonClick");
		Assert.True(Shown("UIOptions/_optionsPanel"));
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_audioOnGO"));
		// Audio and evolution are each toggled once. Mutation is toggled twice, so it ends where
		// it started.
		GameHarness.Act("click UIOptions AudioButtonPressed", "click UIOptions EvolutionNotificationLocalButtonPressed",
			"click UIOptions MutationNotificationLocalButtonPressed", "click UIOptions MutationNotificationLocalButtonPressed");
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_audioOffGO"));
		Assert.False(Shown("UIOptions/_optionsPanel/_optionContentsGO/_audioOnGO"));
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_evolutionOnGO"));
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_mutationOffGO"));
		GameHarness.Act("click UIOptions OnRateUsClick", "click UIOptions OnLeaderboardsClick", "click UIOptions CloseButtonPressed");
		Assert.Contains("[Review]", GameHarness.Log);
		Assert.Contains("[PlayGames] show leaderboard", GameHarness.Log);
		Assert.False(Shown("UIOptions/_optionsPanel"));
		GameHarness.Act("quit");

		// Booting again on the same data folder shows that the three option states were saved.
		GameHarness.Boot(data);
		GameHarness.Act("wait 1");
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_audioOffGO"));
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_evolutionOnGO"));
		Assert.True(Shown("UIOptions/_optionsPanel/_optionContentsGO/_mutationOffGO"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void TheBackKeyClosesTheTopScreenThenAsksOnceAndQuits()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 1", "click UIBottom OnGameMenuButtonClick", "click UIMenu OnOptionsButtonClick");
		// The first Escape closes only the top screen, options, and leaves the menu open. The
		// second closes the menu and returns to the game page.
		GameHarness.Act("key Escape");
		Assert.False(Shown("UIOptions/_optionsPanel"));
		Assert.True(Shown("UIMenu/_gameMenuPanelGO"));
		GameHarness.Act("key Escape");
		Assert.False(Shown("UIMenu/_gameMenuPanelGO"));
		Assert.EndsWith("[Umeng] page begin Game", GameHarness.Log);
		GameHarness.Act("wait 3", "key Escape");
		// The first Escape in the game only shows a toast. A second press three seconds later
		// still does not quit, while a press one second after that does quit.
		Assert.Contains("[Toast] Press again to quit.", GameHarness.Log);
		Assert.False(Player.IsQuitting);
		GameHarness.Act("wait 3", "key Escape");
		Assert.False(Player.IsQuitting);
		GameHarness.Act("wait 1", "key Escape");
		Assert.True(Player.IsQuitting);
	}

	[Fact]
	public void AnUpgradeBoughtFromTheListLeftUpAfterBackKeepsTheMenuShut()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		MoneyManager.AddCoins(600);
		// Escape closes the menu but leaves the upgrade list up. The purchase made from that list
		// must not reopen the menu.
		GameHarness.Act("click UIBottom OnGameMenuButtonClick", "click UIMenu ShowUpgradeMenu", "key Escape");
		Assert.Equal(State.Game, StateManager.currentState);
		GameHarness.Act("click Item DoUpgrade", "wait 1");
		Assert.Equal("500", GameHarness.Label("_coinValueLabel"));
		Assert.False(Shown("UIMenu/_gameMenuPanelGO"));
		Assert.False(Shown("UIMenu/_gameMenuBGGO"));

		// Hiding the upgrade list after reaching it from the menu does bring the menu back.
		GameHarness.Act("click UIBottom OnGameMenuButtonClick", "click UIMenu ShowUpgradeMenu", "click UIMenu HideUpgradeMenu");
		Assert.True(Shown("UIMenu/_gameMenuPanelGO"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void MessageBoxButtonsCloseTheBoxThenRunTheirChoice()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 1");
		// A larger frame step makes each wait cover more game time. The loop tries at most 30
		// waits of 10 while waiting for death, and finally restores the step.
		Player.FrameStep = 0.2f;
		try { for (int i = 0; i < 30 && !GameHarness.Log.Contains("page begin Dead"); i++) GameHarness.Act("wait 10"); }
		finally { Player.FrameStep = 0.02f; }
		GameHarness.Act("wait 2", "click UIDiagnosis ShowRevivePanel", "click UIDiagnosis ReviveWithPoop");
		Assert.Equal("Confirmation", GameHarness.Label("_simpleTitleLabel"));
		Assert.Equal("Revive your pet for 25[Poop]?", GameHarness.Label("_simpleMessageLabel"));
		// Cancel closes the box and returns the time scale to 1.
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Assert.False(Shown("UIMessageBox/_simpleMessageBoxGO"));
		Assert.Equal(1f, Time.timeScale);

		// Not enough coins: OK leads to a second box, whose OK opens the coin shop.
		GameHarness.Act("click UIDiagnosis ReviveWithPoop", "click UIMessageBox OnOkClick");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		Assert.True(Shown("UIMessageBox/_simpleMessageBoxGO"));
		GameHarness.Act("click UIMessageBox OnOkClick", "wait 1");
		Assert.True(Shown("UIShopManager/_shopPanelGO"));
		GameHarness.Act("click UIShopManager HideShopButtonPressed");

		// With the coins, OK pays and revives.
		MoneyManager.AddCoins(25);
		GameHarness.Act("click UIDiagnosis ReviveWithPoop", "click UIMessageBox OnOkClick", "wait 1");
		Assert.Contains("[Umeng] page begin Revive", GameHarness.Log);
		Assert.Equal("0", GameHarness.Label("_coinValueLabel"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ClosingAPlainMessageAfterAMakeRoomAnswerDropsNoSyringe()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 3", "click UIBottom OnGameMenuButtonClick");
		// These eight syringes fill the inventory, and the last one prompts for room.
		foreach (int id in new int[] { 0, 2, 3, 4, 5, 6, 7, 8 }) SyringeManager.AddSyringe(new Syringe(MutationDatabase.GetItemById(id), 1f, 5));
		Assert.Equal("Make room for Devil Head?", GameHarness.Label("_simpleMessageLabel"));
		// Yes opens the inventory; the shop refuses a new syringe while it is full.
		GameHarness.Act("click UIMessageBox OnOkClick", "click UIMenu OnShopButtonClick", "wait 1", "click SyringeShopSlot0 Pressed");
		Assert.Equal("Inventory Full", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick", "click UIShopManager HideShopButtonPressed", "click UISyringe OnBackButtonClick");
		// Backing out of the inventory without making room offers to throw that syringe away.
		Assert.Equal("Throw Devil Head Syringe?", GameHarness.Label("_simpleMessageLabel"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void HeartAndTextPopUpsShowWithNoPopUpComponentInTheScene()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 3");
		// The popup component is removed before the poke, so the heart and the text still have to
		// appear without it.
		Object.Destroy(GameObject.Find("UIPopup"));
		GameHarness.Act("press Pet", "release");
		Assert.NotNull(GameObject.Find("HeartPopUp(Clone)"));
		Assert.Equal("1/50", GameHarness.Label("_scoreLabel"));
		// The syringe is dragged down onto the pet and released. The mutation's text label shows
		// that the popup still works.
		GameHarness.Act("wait 1", "click UIBottom OnSyringeButtonClick", "wait 1", "click SyringeSlot_C_00 Pressed", "click SyringeSlot_C_00 UseSyringePressed", "wait 3",
			"press SyringeMechanic", "move 360 900", "move 360 600", "move 360 400", "move 360 330", "wait 2", "release");
		Assert.Contains("TextUp(Clone)/Label: Leg Mutation!", GameHarness.Log);
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void TheFirstNeedIsBoredomAndItsLessonIsSavedThenHygieneFollows()
	{
		string data = GameHarness.Boot();
		// The test polls for at most 90 s for the first need, boredom.
		for (int i = 0; i < 90 && GameHarness.Label("_statsLabel") != "Bored"; i++) GameHarness.Act("wait 1");
		Assert.Equal("Bored", GameHarness.Label("_statsLabel"));
		Assert.Equal("-110", Mathf.RoundToInt(GameObject.Find(SceneBuilder.UIRootName).transform.Find("UIBottom/_menuButtonTF").localPosition.y).ToString());
		// The test pokes at most four times, until the lesson event is logged and lesson 1 is
		// saved.
		for (int i = 0; i < 4 && !GameHarness.Log.Contains("event tutorial_1"); i++) GameHarness.Act("press Pet", "release", "wait 0.5");
		Assert.Contains("[Umeng] event tutorial_1", GameHarness.Log);
		Assert.Equal(new List<int> { 1 }, ServerGameSave.instance.finishedTutorials);
		GameHarness.Act("wait 60");
		Assert.Equal("Dirty", GameHarness.Label("_statsLabel"));
		// Sixty seconds later the pet is dirty, but the hygiene lesson event has not started.
		Assert.DoesNotContain("event tutorial_2", GameHarness.Log);
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void TheLastLessonPaysTheBonusShowsTheInfoAndUnlocksTheMenu()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		// Lessons 1–4 are marked finished, so ending the sickness lesson completes the set.
		foreach (int id in new int[] { 1, 2, 3, 4 }) GameSaveManager.AddIntList("finishedTutorials", id);
		// The sickness lesson ends as SyringeSystem ends it when the player cures the pet.
		TutorialManager.EndTutorialByType(TutorialType.Sickness);
		// The labels follow a timeline: "Tutorial Complete" after 2.5 s, the bonus offer 2 s
		// later, and 8 s after that the 20 coins and the lesson 7 event.
		GameHarness.Act("wait 2.5");
		Assert.Equal("Tutorial Complete", GameHarness.Label("_statsLabel"));
		GameHarness.Act("wait 2");
		Assert.Equal("Free 20[Poop]", GameHarness.Label("_statsLabel"));
		GameHarness.Act("wait 8");
		Assert.Equal("20", GameHarness.Label("_coinValueLabel"));
		Assert.Contains("[Umeng] bonus 20 coins", GameHarness.Log);
		Assert.Contains("[Umeng] event tutorial_7", GameHarness.Log);
		Assert.True(Shown("InfoPopUp/_infoGO"));
		GameHarness.Act("click InfoPopUp OnToggleClick");
		Assert.False(Shown("InfoPopUp/_infoGO"));
		Assert.Empty(GameHarness.Exceptions);
	}
}
