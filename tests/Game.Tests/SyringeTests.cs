/*
 * Drives syringes and mutations the way a player does: choosing a syringe in the inventory,
 * dragging the syringe machine onto the pet, waiting or moving the clock for a seed to grow, and
 * paying coins to finish it early. Start, Inject and GetSick are shared steps, and GetSick uses
 * reflection to make the syringe need come next. The assertions read labels, the log and saved
 * preferences, where MutationSeedCount counts seeds still growing and MutationCount counts grown
 * parts. The restart tests save a data folder and replay it in-process or as a second program.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// Syringes and mutations, driven as the player does: the inventory's buttons, the syringe dragged onto the pet,
// time for the growth, the X key for a killer hit.
public class SyringeTests
{
	// A fresh pet with the tutorial skipped (the top bar's skip button).
	static void Start()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 3");
	}

	// Uses the slot's syringe and drags the machine from the top of the screen down onto the pet.
	static void Inject(string slot = "SyringeSlot_C_00", bool drag = true)
	{
		// Pressing the slot and then its use button chooses the syringe; the 3 s wait lets the
		// machine appear before it is dragged.
		GameHarness.Act("click " + slot + " Pressed", "click " + slot + " UseSyringePressed", "wait 3");
		// The drag goes in steps from y 900 down to 330, where the pet is met; with drag false the
		// caller can drop it elsewhere or not at all.
		if (drag) GameHarness.Act("press SyringeMechanic", "move 360 900", "move 360 600", "move 360 400", "move 360 330", "wait 2", "release");
	}

	// The pet's next need is the syringe need (as after three ordinary needs); waits until the inventory opens for it.
	static void GetSick()
	{
		// Setting the private count to 3 makes the next need the syringe need.
		typeof(MechanicManager).GetField("_nextNeedSyringeCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 3);
		// A coarser frame step makes the waits of up to 20 × 5 = 100 s quicker, and the normal
		// 0.02 step is put back before the checks.
		Player.FrameStep = 0.1f;
		for (int i = 0; i < 20 && GameHarness.Label("_statsLabel") != "Sick"; i++) GameHarness.Act("wait 5");
		Player.FrameStep = 0.02f;
		Assert.Equal("Sick", GameHarness.Label("_statsLabel"));
		GameHarness.Act("wait 3");
	}

	static void AddSyringe(int mutationId)
	{
		// The syringe is built from the database entry for the given mutation id, with 1f and 5 as
		// its other values.
		SyringeManager.AddSyringe(new Syringe(MutationDatabase.GetItemById(mutationId), 1f, 5));
	}

	[Fact]
	public void TheSickPetIsCuredByTheSyringeDraggedOntoIt()
	{
		Start();
		GetSick();
		Inject();
		Assert.Contains("_statsLabel: CURED!", GameHarness.Log);
		Assert.Contains("TextUp(Clone)/Label: Leg Mutation!", GameHarness.Log);
		// Injecting uses one charge, leaving 19 on the slot.
		Assert.Equal("x19", GameHarness.Label("SyringeSlot_C_00/_chargeCounterGO/_chargeCountLabel"));
		Assert.Equal("Reminder", GameHarness.Label("_simpleTitleLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("MutationSeedCount"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ASyringeChosenAndNotInjectedInTimeKills()
	{
		Start();
		GetSick();
		Inject(drag: false);
		// After the 3 s in Inject, 16 s more pass without injecting, which ends in death by
		// sickness and adds no seed.
		GameHarness.Act("wait 16");
		Assert.Equal("Sickness", GameHarness.Label("_diagnosisTitle"));
		Assert.Equal(0, PlayerPrefs.GetInt("MutationSeedCount"));
	}

	[Fact]
	public void ASyringeDroppedStraightOntoThePetInjects()
	{
		Start();
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject(drag: false);
		// The pet's world position is turned into screen coordinates so the machine is released
		// right on it instead of dragged down.
		Vector3 at = Camera.main.WorldToScreenPoint(MyPet.tf.position);
		GameHarness.Act("press SyringeMechanic", "move " + at.x + " " + at.y, "wait 2", "release");
		Assert.Contains("TextUp(Clone)/Label: Leg Mutation!", GameHarness.Log);
	}

	[Fact]
	public void FromTheGameMenuTheSeedGrowsIntoALegThatWalks()
	{
		Start();
		GameHarness.Act("click UIBottom OnGameMenuButtonClick", "click UIMenu OnSyringesButtonClick", "wait 1");
		Inject();
		GameHarness.Act("click UIMessageBox OnCancelClick", "wait 1");
		Assert.Contains("Leg Mutation!", GameHarness.Log);
		Assert.NotNull(GameHarness.Label("_timerLabel"));
		GameHarness.Act("wait 2");
		Assert.Equal(0, PlayerPrefs.GetInt("MutationCount"));
		// Moving the clock on 60 s grows the leg seed, turning a seed into a mutation, and the leg
		// then moves the pet.
		Player.AdvanceClock(60);
		GameHarness.Act("wait 2", "click UIActiveButtons OnMoveClick", "wait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("MutationCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("MutationSeedCount"));
		Assert.NotEqual("0m", GameHarness.Label("_distanceLabel"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void AMutationIsFinishedEarlyForCoins()
	{
		Start();
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		GameHarness.Act("click UIMessageBox OnCancelClick", "click MutationTimedSlot(Clone) OnPressed");
		Assert.Equal("Finish Mutation for 1[Poop]?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		// With coins to pay, finishing early costs 1, so 10 become 9 and the seed becomes a
		// mutation at once.
		MoneyManager.AddCoins(10, false);
		GameHarness.Act("click MutationTimedSlot(Clone) OnPressed", "click UIMessageBox OnOkClick", "wait 1");
		Assert.Equal("9", GameHarness.Label("_coinValueLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("MutationCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("MutationSeedCount"));
	}

	[Fact]
	public void AMutationThatFinishesWhileTheBuyIsConfirmedCostsNothing()
	{
		Start();
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		MoneyManager.AddCoins(10, false);
		GameHarness.Act("click UIMessageBox OnCancelClick", "click MutationTimedSlot(Clone) OnPressed");
		// The seed finishes while the buy box is still open, so confirming afterwards leaves all
		// 10 coins.
		Player.AdvanceClock(60);
		GameHarness.Act("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("MutationCount"));
		GameHarness.Act("click UIMessageBox OnOkClick", "wait 1");
		Assert.Equal("10", GameHarness.Label("_coinValueLabel"));
	}

	[Fact]
	public void AGrownHeadRaisesThePoopMeterByItsRarity()
	{
		Start();
		// Mutation 4 is added as a second syringe and used from slot B_01.
		AddSyringe(4);
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject("SyringeSlot_B_01");
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Assert.Equal("0/30", GameHarness.Label("_poopBoostLabel"));
		Player.AdvanceClock(180);
		GameHarness.Act("wait 2");
		// After the 180 s growth the meter's size goes from 30 to 45.
		Assert.Equal("0/45", GameHarness.Label("_poopBoostLabel"));
	}

	[Fact]
	public void AnInjectedSyringesBonusLeavesTheTablesPoints()
	{
		Start();
		AddSyringe(4);
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject("SyringeSlot_B_01");
		Assert.Equal(1, PlayerPrefs.GetInt("MutationSeedCount"));
		// The database entry for mutation 4 still has 20 points after its syringe was injected.
		Assert.Equal(20, MutationDatabase.GetItemById(4).points);
	}

	[Fact]
	public void AKillerHitTakesTheSeedInsteadOfTheLifeThenKills()
	{
		Start();
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		// Key X gives the killer hit; with a seed growing, the seed is lost and the pet lives.
		GameHarness.Act("click UIMessageBox OnCancelClick", "key X", "wait 2");
		Assert.Equal(0, PlayerPrefs.GetInt("MutationSeedCount"));
		Assert.Null(GameHarness.Label("_diagnosisTitle"));
		// The hit knocks the pet on metres, not hundreds (past the reward box at 8m, which pauses the game).
		GameHarness.Act("click UIProgressReward OnHideClick", "wait 4");
		Assert.InRange(float.Parse(GameHarness.Label("_distanceLabel").TrimEnd('m'), System.Globalization.CultureInfo.InvariantCulture), 5, 50);
		GameHarness.Act("key X", "wait 1");
		// A second killer hit, with no seed left, kills with a concussion.
		Assert.Equal("Concussion", GameHarness.Label("_diagnosisTitle"));
	}

	[Fact]
	public void ASyringeIsSoldAndALockedSlotUnlockedFor200()
	{
		Start();
		GameHarness.Act("click UIBottom OnSyringeButtonClick", "wait 1", "click SyringeSlot_C_00 Pressed", "click SyringeSlot_C_00 SellAllSyringePressed");
		// Selling all of the starting syringe offers 20 coins and leaves its slot empty.
		Assert.Equal("Sell for 20[Poop]?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick");
		Assert.Equal("20", GameHarness.Label("_coinValueLabel"));
		Assert.Equal("EMPTY", GameHarness.Label("SyringeSlot_Y_00/_nameLabel"));

		GameHarness.Act("click SyringeSlot_Z_08 Pressed", "click UIMessageBox OnOkClick");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		// 20 coins from the sale plus 180 make exactly the 200 needed, leaving 0 after the unlock.
		MoneyManager.AddCoins(180, false);
		GameHarness.Act("click SyringeSlot_Z_08 Pressed", "click UIMessageBox OnOkClick");
		Assert.Equal("EMPTY", GameHarness.Label("SyringeSlot_Y_08/_nameLabel"));
		Assert.Equal("0", GameHarness.Label("_coinValueLabel"));

		GameHarness.Act("click SyringeSlot_Y_01 Pressed");
		// Pressing an empty slot offers to buy a syringe, and confirming opens the shop panel.
		Assert.Equal("Buy Syringe", GameHarness.Label("_simpleTitleLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick");
		Assert.True(GameObject.Find("_shopPanelGO").activeInHierarchy);
	}

	[Fact]
	public void SyringesThatDoNotFitAskForRoomInTurnAndTheGameRunsOn()
	{
		Start();
		// Seven syringes fill the free slots, so mutations 8 and 9 each ask for room, the newest
		// first.
		foreach (int id in new int[] { 0, 2, 3, 4, 5, 6, 7 }) AddSyringe(id);
		AddSyringe(8);
		AddSyringe(9);
		Assert.Equal("Make room for Devil Head?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Assert.Equal("Make room for Robot Leg?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick", "click UISyringe OnBackButtonClick");
		Assert.Equal("Throw Robot Leg Syringe?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick", "click SyringeSlot_C_00 Pressed", "click SyringeSlot_C_00 SellAllSyringePressed", "click UIMessageBox OnOkClick");
		Assert.Contains("_nameLabel: Robot Leg", GameHarness.Log);
		Assert.DoesNotContain("_nameLabel: Devil Head", GameHarness.Log);
		GameHarness.Act("click UISyringe OnBackButtonClick", "wait 1");
		// Once the prompts are closed, time runs at normal speed and no pause is held, so the
		// pet's needs go on changing.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, PetAI.pauseIndex);
		string need = GameHarness.Label("_statsLabel");
		GameHarness.Act("wait 30");
		Assert.NotEqual(need, GameHarness.Label("_statsLabel"));
	}

	[Fact]
	public void AGrownPartComesBackWhereItGrewAtTheNextStart()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 3", "click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Player.AdvanceClock(60);
		GameHarness.Act("wait 2");
		// The grown leg's local position is compared before and after an in-process restart.
		Vector3 grown = GameObject.Find("Twiggy Leg0").transform.localPosition;
		GameHarness.Act("quit");
		GameHarness.Boot(data);
		GameHarness.Act("wait 3");
		Assert.Equal(grown, GameObject.Find("Twiggy Leg0").transform.localPosition);
	}

	[Fact]
	public void GrownPartsAndSeedsComeBackAtTheNextStart()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 1", "click UITop OnSkipTutorialClick", "wait 3", "click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		GameHarness.Act("click UIMessageBox OnCancelClick");
		Player.AdvanceClock(60);
		GameHarness.Act("wait 2", "click UIBottom OnSyringeButtonClick", "wait 1");
		Inject();
		GameHarness.Act("click UIMessageBox OnCancelClick", "quit");
		// A second program run on the saved folder shows the second seed's timer and lets the
		// grown leg move the pet.
		string next = GameHarness.RunProgram(data, "wait 3\nclick UIMessageBox OnCancelClick\nclick UIActiveButtons OnMoveClick\nwait 3\nquit\n");
		Assert.Contains("MutationTimedSlot(Clone)/_timerLabel: ", next);
		string moved = next.Substring(next.IndexOf("OnMoveClick"));
		Assert.Contains("_distanceLabel: ", moved);
		// 16 is the length of "_distanceLabel: ", so this takes the last distance shown after the
		// move click.
		string distance = moved.Substring(moved.LastIndexOf("_distanceLabel: ") + 16).Split('\n')[0].Trim();
		Assert.NotEqual("0m", distance);
	}
}
