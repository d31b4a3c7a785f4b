/*
 * Drives the game through the harness to check the pet's score against its evolution requirement,
 * the timed evolution that follows, paying coins to finish it early, and that score, level, coins
 * and the countdown survive a restart. Each test boots a fresh game, scripts taps and waits with
 * Act, and reads labels or the captured log. The restart tests keep the folder returned by Boot
 * and replay it either in a second program run or with an in-process Boot.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Score, the evolution countdown, evolving by time or for coins, and all of it kept over a restart.
public class ScoreLevelTests
{
	[Fact]
	public void PatsScoreAndTheRequirementSchedulesAnEvolutionThatEvolvesByTime()
	{
		// Boot comes first in every test so that Act, Label and Log work against a fresh game.
		GameHarness.Boot();
		GameHarness.Act("wait 0.5", "press Pet", "release", "wait 0.5");
		Assert.Equal("1/50", GameHarness.Label("_scoreLabel"));
		// One pat gives 1/50, and 48 more make 49, so the next pat brings the score to exactly the
		// requirement of 50.
		ScoreManager.AddScore(48); // the needs answered since
		GameHarness.Act("press Pet", "release", "wait 2");
		Assert.Equal("EVOLVING", GameHarness.Label("_scoreLabel"));
		// The log holds the first timer text of 15s; after the 2 s wait the label reads 13s, so
		// the countdown runs on game time.
		Assert.Contains("EvolutionSlot/_timerLabel: 15s", GameHarness.Log);
		Assert.Equal("13s", GameHarness.Label("EvolutionSlot/_timerLabel"));
		GameHarness.Act("click UIMessageBox OnCancelClick", "wait 0.5", "press Pet", "release", "wait 1");
		// The pat after the message box is dismissed would make 51 if it counted, so the score
		// still being 50 shows that pats are ignored while an evolution waits.
		Assert.Equal(50, ScoreManager.currentScore); // nothing is added while an evolution is scheduled

		// About 3.5 s have passed since the 15 s countdown began, so 14 more take it past zero and
		// the evolution completes.
		GameHarness.Act("wait 14");
		Assert.Contains("[Label] UI Root/UIGameplay/_statsGO/_statsLabel: EVOLVING!", GameHarness.Log);
		// After the first evolution the requirement rises from 50 to 300 and the score of 50
		// carries over.
		Assert.Equal("50/300", GameHarness.Label("_scoreLabel"));
		Assert.Equal("0/40", GameHarness.Label("_poopBoostLabel")); // a bigger poop meter
		Assert.False(GameObject.Find("EvolutionSlot") != null);
	}

	[Fact]
	public void FinishingAnEvolutionEarlyCostsCoins()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		ScoreManager.AddScore(50);
		GameHarness.Act("click UIMessageBox OnCancelClick", "click EvolutionSlot OnPressed");
		// No coins have been added yet, so the 1-coin price cannot be paid and the evolution stays
		// scheduled.
		Assert.Equal("Finish Evolution for 1[Poop]?", GameHarness.Label("_simpleMessageLabel"));
		GameHarness.Act("click UIMessageBox OnOkClick");
		Assert.Equal("Not enough Coin", GameHarness.Label("_simpleTitleLabel"));
		Assert.Equal("EVOLVING", GameHarness.Label("_scoreLabel"));

		GameHarness.Act("click UIMessageBox OnCancelClick");
		MoneyManager.AddCoins(5);
		GameHarness.Act("click EvolutionSlot OnPressed", "click UIMessageBox OnOkClick", "wait 0.5");
		// The 5 added coins less the 1-coin price leave 4.
		Assert.Equal("4", GameHarness.Label("_coinValueLabel"));
		Assert.Equal("EVOLVING!", GameHarness.Label("_statsLabel"));
		Assert.Equal("50/300", GameHarness.Label("_scoreLabel"));
		// Waits of a day or more (the later evolutions) count their days in hours.
		Assert.Equal("24h0m", TimeManager.TimeSpanToString(TimeSpan.FromSeconds(86400)));
		Assert.Equal("48h0m", TimeManager.TimeSpanToString(TimeSpan.FromSeconds(172800)));
		// 90060 s is 25 hours plus 60 s, which shows as 25h1m; days are folded into the hour
		// count.
		Assert.Equal("25h1m", TimeManager.TimeSpanToString(TimeSpan.FromSeconds(90060)));
	}

	[Fact]
	public void ScoreLevelCoinsAndTheCountdownAreKeptAcrossARestart()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 0.2");
		ScoreManager.AddScore(50);
		// The 2 s wait lets the 50th point schedule the evolution, and the 14 s wait runs the 15 s
		// countdown past its end.
		GameHarness.Act("wait 2", "click UIMessageBox OnCancelClick", "wait 14");
		Assert.Equal("50/300", GameHarness.Label("_scoreLabel"));
		// 50 + 250 = 300 meets the level-2 requirement and schedules the second evolution before
		// quitting.
		ScoreManager.AddScore(250);
		MoneyManager.AddCoins(20);
		GameHarness.Act("click UIMessageBox OnCancelClick", "wait 1", "quit");

		// The second run pays to finish the evolution after the restart, so its log shows the
		// saved coins, the timer still running, and the level-up.
		string next = GameHarness.RunProgram(data, "wait 1\nclick UIMessageBox OnCancelClick\nclick EvolutionSlot OnPressed\nclick UIMessageBox OnOkClick\nwait 1\nquit\n");
		Assert.Contains("_coinValueLabel: 20", next);
		Assert.Matches(@"EvolutionSlot/_timerLabel: 1[45]m\d+s", next); // the 900 s wait goes on
		Assert.Contains("_statsLabel: EVOLVING!", next);
		Assert.Contains("_scoreLabel: 300/600", next); // level 2 and 300 kept, then level 3
		// With 14 or 15 minutes left at 1 coin a minute, 20 coins fall to 6 or 5.
		Assert.Matches(@"_coinValueLabel: [56]\r?\n", next); // 20 less one a minute left
	}

	[Fact]
	public void ARestartDuringAnEvolutionShowsThePetAtItsSavedLevel()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 0.2");
		ScoreManager.AddScore(50);
		GameHarness.Act("wait 2", "click UIMessageBox OnCancelClick", "wait 14");
		ScoreManager.AddScore(250);
		GameHarness.Act("click UIMessageBox OnCancelClick", "wait 1", "quit");

		// Boot with the saved folder restarts in-process instead of as a second program, so the
		// pet's animator can be read directly.
		GameHarness.Boot(data);
		GameHarness.Act("wait 1");
		Assert.True(LevelManager.scheduledForEvolution);
		// The evolution is still only scheduled after the restart, so the animator must show level
		// 2 and not the level being evolved into.
		Assert.Equal(2, MyPet.ai.petAnimController._myAnim.GetInteger("PetLvl"));
	}

	[Fact]
	public void ANewPetKeepsTheHighScoreAndThePoopMeterOverARestart()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 1");
		ScoreManager.AddScore(10);
		ClutterManager.UpdatePoopMeter(3);
		// The 40 s wait lets the pet die so the diagnosis screen offers a new game, and the score
		// of 10 should then become the high score.
		GameHarness.Act("click UITop OnSkipTutorialClick", "wait 40", "click UIDiagnosis NewGame", "wait 2");
		Assert.Equal("0/50", GameHarness.Label("_scoreLabel"));
		// The meter reads 3/30 after the new game and its scene load, so the 3 was not added a
		// second time.
		Assert.Equal("3/30", GameHarness.Label("_poopBoostLabel")); // the meter is not added again at each scene load
		GameHarness.Act("quit");

		GameHarness.RunProgram(data, "wait 1\nquit\n");
		// The saved preferences of the second run still hold the high score of 10 reached by the
		// first pet.
		Assert.Contains("\"PetHighScore\": 10", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
	}
}
