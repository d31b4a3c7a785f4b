using System.Linq;
using UnityEngine;
using Xunit;

// Poop and coins: the poop meter and its boost, touching poops away, golden poop paying a coin,
// and coins and the meter kept over a restart with time away adding to both.
public class PoopCoinTests
{
	[Fact]
	public void PoopBoostEmptiesTheMeterIntoABurst()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1", "click UIActiveButtons OnPoopBoostClick");
		Assert.DoesNotContain("I'm Pooping!", GameHarness.Log); // an empty meter gives nothing

		ClutterManager.UpdatePoopMeter(1); // the meter as one feeding point leaves it
		GameHarness.Act("wait 8");
		Assert.Equal("Bored", GameHarness.Label("_statsLabel"));
		GameHarness.Act("click UIActiveButtons OnPoopBoostClick");
		Assert.Equal("1/30", GameHarness.Label("_poopBoostLabel")); // not while a need is in progress
		for (int i = 0; i < 3 && GameHarness.Label("_statsLabel") == "Bored"; i++)
			GameHarness.Act("press Pet", "release", "wait 0.5");

		GameHarness.Act("click UIActiveButtons OnPoopBoostClick", "wait 0.1");
		Assert.Equal("I'm Pooping!", GameHarness.Label("_statsLabel"));
		Assert.Equal("0/30", GameHarness.Label("_poopBoostLabel"));
		Assert.True(GameObject.Find("Poop(Clone)") != null || GameObject.Find("GoldenPoop(Clone)") != null);

		// The shop, opened during the burst, still holds the pet when the burst ends.
		GameHarness.Act("click UITop OnCoinsClick", "wait 4");
		Assert.Equal("Done Pooping!", GameHarness.Label("_statsLabel"));
		Assert.True(MyPet.ai.isPetPaused);
		GameHarness.Act("click UIShopManager HideShopButtonPressed");
		Assert.False(MyPet.ai.isPetPaused);
		// The burst's pushes leave the pet at rest, so the next need is asked.
		GameHarness.Act("wait 10");
		Assert.Contains(GameHarness.Label("_statsLabel"), new[] { "Bored", "Dirty", "Tired", "HUNGRY" });
	}

	[Fact]
	public void TouchingPoopsClearsThemAndAGoldenPoopPaysACoin()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		// Two poops on the ground beside the pet, as a burst leaves them.
		Vector3 pet = MyPet.tf.position;
		GameObject golden = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Poop/GoldenPoop"), pet + new Vector3(-3, 0, 0), Quaternion.identity);
		GameObject poop = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Poop/Poop"), pet + new Vector3(3, 0, 0), Quaternion.identity);
		GameHarness.Act("wait 2.5");
		Assert.Equal("1", GameHarness.Label("_coinValueLabel")); // after the pop-up reached the counter

		GameHarness.Act("press GoldenPoop(Clone)", "release", "wait 0.1");
		Assert.True(golden == null);
		// A swipe from beside the poop across it.
		Vector3 at = Camera.main.WorldToScreenPoint(poop.transform.position);
		GameHarness.Act("press " + (at.x + 200) + " " + at.y, "move " + at.x + " " + at.y, "release", "wait 0.1");
		Assert.True(poop == null);
		Assert.Equal("1", GameHarness.Label("_coinValueLabel"));
	}

	[Fact]
	public void AGoldenPoopTappedInItsFirstSecondPaysItsCoin()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		GameObject golden = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Poop/GoldenPoop"), MyPet.tf.position + new Vector3(-3, 0, 0), Quaternion.identity);
		GameHarness.Act("wait 0.3", "press GoldenPoop(Clone)", "release", "wait 2.5");
		Assert.True(golden == null);
		Assert.Equal("1", GameHarness.Label("_coinValueLabel"));
	}

	// The efficient period (one coin more for each) comes at a launch an hour after the last one ended, not at every
	// launch.
	[Fact]
	public void ARelaunchSoonAfterGivesNoNewEfficientPeriod()
	{
		string data = GameHarness.NewDataFolder();
		GameHarness.Boot(data);
		GameHarness.Act("wait 2");
		Assert.True(HabitManager.efficientMode);
		GameHarness.Act("quit");
		GameHarness.Boot(data);
		GameHarness.Act("wait 2");
		Assert.False(HabitManager.efficientMode);
	}

	[Fact]
	public void CoinsAndTheMeterAreKeptAndTimeAwayAddsToBoth()
	{
		string data = GameHarness.NewDataFolder();
		GameHarness.Boot(data);
		Player.AdvanceClock(-420); // this session was played 420 s before the next launch
		GameHarness.Act("wait 1.5");
		MoneyManager.AddCoins(7);
		ClutterManager.UpdatePoopMeter(2);
		GameHarness.Act("wait 1.5", "quit");

		string next = GameHarness.RunProgram(data, "wait 2\nquit\n");
		string[] coins = next.Split('\n').Where(l => l.StartsWith("[Label] UI Root/UIGameplay/_coinValueLabel: ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()).ToArray();
		Assert.Equal("7", coins.First());
		int withOffline = int.Parse(coins.Last()); // 20 coins a minute away
		Assert.InRange(withOffline, 7 + 135, 7 + 150);
		Assert.Contains("_poopBoostLabel: 13/30", next); // 2 kept and 11 for 36 s each away
	}
}
