using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

// The pet's needs answered by touch, as the start drives them: the tutorial asks them in the order
// boredom, hygiene, sleep, hunger, sickness; a test that starts at a later need marks the earlier ones done.
public class PetCareTests
{
	[Fact]
	public void PattingTheBoredPetMakesItEcstaticThenItGetsDirty()
	{
		int errors = Start(TutorialType.Boredom);
		Assert.True(WaitFor("Bored", 30));
		string score = GameHarness.Label("_scoreLabel");
		// A pat: a touch on the pet's head (the finger slides a little), then let go.
		for (int i = 0; i < 3 && Status() != "Ecstatic"; i++) Act("press Pet", "move " + At(GameObject.Find("Pet").transform.position + Vector3.right), "release", "wait 0.5");
		Assert.Equal("Ecstatic", Status());
		Assert.NotEqual(score, GameHarness.Label("_scoreLabel"));
		Assert.True(WaitFor("Dirty", 60));
		Assert.Equal(errors, GameHarness.Exceptions.Length);
	}

	[Fact]
	public void TheShowerWashesTheDirtyPetThenItGetsTired()
	{
		int errors = Start(TutorialType.Hygene);
		Assert.True(WaitFor("Dirty", 30));
		string score = GameHarness.Label("_scoreLabel");
		Act("wait 0.5", "press Shower", "release");
		Assert.True(WaitFor("Clean", 5));
		Act("press Shower", "release", "wait 0.5");
		Assert.NotEqual(score, GameHarness.Label("_scoreLabel"));
		Assert.True(WaitFor("Tired", 30));
		Assert.Equal(errors, GameHarness.Exceptions.Length);
	}

	[Fact]
	public void TheLightSwitchPutsTheTiredPetToSleepThenItGetsHungry()
	{
		int errors = Start(TutorialType.Sleep);
		Assert.True(WaitFor("Tired", 30));
		Act("wait 0.5", "press LightSource", "release");
		Assert.Equal("Asleep", Status());
		Assert.True(WaitFor("Awakening", 6));
		string score = GameHarness.Label("_scoreLabel");
		Act("press LightSource", "release");
		Assert.NotEqual(score, GameHarness.Label("_scoreLabel"));
		Assert.True(WaitFor("HUNGRY", 30));
		Assert.Equal(errors, GameHarness.Exceptions.Length);
	}

	[Fact]
	public void FoodFromTheTubeFillsTheHungryPet()
	{
		int errors = Start(TutorialType.Hunger);
		Assert.True(WaitFor("HUNGRY", 30));
		string poop = GameHarness.Label("_poopBoostLabel");
		TubeOverTheMouth();
		Assert.True(WaitFor("Full", 10));
		Assert.NotEqual(poop, GameHarness.Label("_poopBoostLabel"));
		Assert.True(WaitFor("Sick", 30));
		Assert.Equal(errors, GameHarness.Exceptions.Length);
	}

	[Fact]
	public void WrongTouchesAndTimeRunningOutKillThePetWithTheirCause()
	{
		Start(TutorialType.Boredom);
		Assert.True(WaitFor("Bored", 30));
		for (int i = 0; i < 4; i++) Act("press Pet", "release");
		Assert.Equal("Head Trauma", Cause());

		Start(TutorialType.Boredom);
		Assert.True(WaitFor("Bored", 30));
		Act("wait 9");
		Assert.Equal("Boredom", Cause());

		Start(TutorialType.Sleep);
		Assert.True(WaitFor("Tired", 30));
		Act("wait 0.5", "press LightSource", "release", "press LightSource", "release");
		Assert.Equal("Sleep Deprivation", Cause());
	}

	[Fact]
	public void FoodOnTheHeadOrTooMuchOrOfOneKindKillsThePet()
	{
		Start(TutorialType.Hunger);
		Assert.True(WaitFor("HUNGRY", 30));
		Act("wait 0.5", "press FoodTube", "release", "wait 3");
		Assert.Equal("Concussion", Cause());

		Start(TutorialType.Hunger);
		HungerSystem.instance.maxRequiredSatisfactionPoints = 1;
		Assert.True(WaitFor("HUNGRY", 30));
		TubeOverTheMouth();
		// The first food is set down aside; when the next has filled the pet, it is fed too.
		Act("wait 0.5");
		Food food = Foods()[0];
		Act("press " + At(food.transform.position), "move " + At(new Vector3(-2, 2, 0)), "release");
		Assert.True(WaitFor("Full", 5));
		Act("wait 1", "press " + At(food.transform.position), "move " + At(GameObject.Find("Mouth").transform.position), "release");
		Assert.Equal("Bloated", Cause());

		Start(TutorialType.Hunger);
		HungerSystem.instance.minRequiredSatisfactionPoints = 3;
		Assert.True(WaitFor("HUNGRY", 30));
		TubeOverTheMouth();
		Feed((last, type) => last == null || type == last);
		Assert.Equal("Imbalance Diet", Cause());
	}

	// A pause (the shop opened and closed) keeps what is left of the need's timer: at the very start of a need, of
	// the awakening, and while the pet is afraid in the dark after the light is put out again.
	[Fact]
	public void APauseKeepsTheNeedsTimeForTheResume()
	{
		Start(TutorialType.Boredom);
		Assert.True(WaitFor("Bored", 30));
		Act("click UITop OnCoinsClick", "wait 2", "click UIShopManager HideShopButtonPressed", "wait 9");
		Assert.Equal("Boredom", Cause());

		Start(TutorialType.Sleep);
		Assert.True(WaitFor("Tired", 30));
		Act("wait 0.5", "press LightSource", "release");
		Assert.True(WaitFor("Awakening", 6));
		Act("click UITop OnCoinsClick", "wait 2", "click UIShopManager HideShopButtonPressed", "wait 1");
		Assert.Null(Cause());
		Act("press LightSource", "release", "press LightSource", "release");
		Assert.Equal("Afraid", Status());
		Act("click UITop OnCoinsClick", "wait 6");
		Assert.Null(Cause());
		Act("click UIShopManager HideShopButtonPressed", "wait 5");
		Assert.Equal("Nyctophobia", Cause());
	}

	// A drag on a draggable head is one pat when it passes its first unit and one at the release, not a pat a frame.
	[Fact]
	public void DraggingTheHeadIsOnePatNotOneAFrame()
	{
		Start(TutorialType.Boredom);
		Assert.True(WaitFor("Bored", 30));
		typeof(PetHead).GetField("_draggable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(PetHead.instance, true);
		Vector3 pet = GameObject.Find("Pet").transform.position;
		Act("press Pet", "move " + At(pet + Vector3.right * 2), "wait 0.5", "move " + At(pet + Vector3.right * 3), "wait 0.5", "release", "wait 0.5");
		Assert.Null(Cause());
	}

	// Once the tutorial is over, every fourth need is the syringe need when the pet can take one; a turn missed
	// for want of a syringe puts it off to the next pick, not for the rest of the session.
	[Fact]
	public void TheSyringeNeedComesBackAfterATurnWithoutASyringe()
	{
		Start(TutorialType.End + 1);
		Act("wait 0.1");
		List<Syringe> owned = (List<Syringe>)typeof(SyringeManager).GetField("_ownedSyringes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		List<Syringe> kept = new List<Syringe>(owned);
		owned.Clear();
		for (int i = 0; i < 4; i++) Assert.NotSame(SyringeSystem.instance, MechanicManager.GetRandomSystemFromUnlocked());
		owned.AddRange(kept);
		Assert.Same(SyringeSystem.instance, MechanicManager.GetRandomSystemFromUnlocked());
	}

	// The need count of the hour (each adds 5 s before a need) starts over at the first launch after the hour's
	// deadline, however often the game was launched within the hour.
	[Fact]
	public void TheCycleCountStartsOverAtTheFirstLaunchPastTheHour()
	{
		string data = GameHarness.NewDataFolder();
		GameHarness.Boot(data);
		Player.AdvanceClock(-1800); // this launch was half an hour before the next
		Act("wait 1");
		PlayerPrefs.SetInt("CycleCount", 2);
		Act("quit");
		GameHarness.Boot(data);
		Act("wait 1", "quit");
		Assert.Equal(2, MechanicManager.cycleCount);
		GameHarness.Boot(data);
		Player.AdvanceClock(1900); // this launch is 1,900 s after the second
		Act("wait 1");
		Assert.Equal(0, MechanicManager.cycleCount);
	}

	// The sick pet's syringe panel has no back button, and the back key doesn't close it either: closed, it would
	// leave the pet sick with no timer and the syringe menu shut (a need is on), for good.
	[Fact]
	public void TheBackKeyLeavesTheSickPetsSyringePanelOpen()
	{
		Start(TutorialType.Sickness);
		Assert.True(WaitFor("Sick", 30));
		Act("wait 3", "key Escape", "wait 1");
		Assert.True(UISyringe.isShown);
	}

	// ---------------------------------------------------------------- helpers

	// Boots a new pet (score 0: the game's save outlives an in-process boot) with the tutorial at `need` (the ones
	// before it done, as for a player who got there), and
	// returns the count of exceptions logged so far.
	static int Start(TutorialType need)
	{
		GameHarness.Boot();
		List<int> done = new List<int>();
		for (TutorialType t = TutorialType.Boredom; t < need; t++) done.Add((int)t);
		GameSaveManager.SetIntList(TutorialManager.GAMESAVE_UNLOCKED_TUTORIALS, done);
		ScoreManager.ResetScore();
		return GameHarness.Exceptions.Length;
	}

	static string Cause() { return GameHarness.Label("_diagnosisTitle"); }

	static void Act(params string[] lines) { GameHarness.Act(lines); }

	static string Status() { return GameHarness.Label("_statsLabel"); }

	static bool WaitFor(string status, float seconds)
	{
		for (float t = 0; t < seconds && Status() != status; t += 0.25f) Act("wait 0.25");
		return Status() == status;
	}

	static string At(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	// Drags the food tube down and aside until it hangs over the mouth, and lets go.
	static void TubeOverTheMouth()
	{
		Act("wait 0.5");
		Vector3 tube = GameObject.Find("FoodTube").transform.position;
		tube.x = GameObject.Find("Mouth").transform.position.x;
		Act("press FoodTube", "move " + At(tube - Vector3.up), "release");
	}

	// The food on the screen (the game's own list of it).
	static List<Food> Foods()
	{
		List<Food> all = (List<Food>)typeof(Food).GetField("_allFoods", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return all.FindAll(f => f != null);
	}

	// Watches the tube's food until the pet is full and no food is left, or dead: one food at a time falls on when
	// `letFall(last fallen type, its type)` says so; the player throws the others off the screen.
	static void Feed(Func<FoodType?, FoodType, bool> letFall)
	{
		FoodType? last = null;
		Food falling = null;
		HashSet<Food> seen = new HashSet<Food>();
		List<Food> foods = Foods();
		for (float t = 0; t < 30 && !MyPet.ai.CheckState(CurrentState.Dead) && !(Status() == "Full" && foods.Count == 0); t += 0.1f)
		{
			foods = Foods();
			foreach (Food f in foods)
			{
				if (!seen.Add(f)) continue;
				if (falling == null && letFall(last, f.foodType)) { falling = f; last = f.foodType; continue; }
				Act("press " + At(f.transform.position), "move -100 640", "release");
			}
			Act("wait 0.1");
		}
	}
}
