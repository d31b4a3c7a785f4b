using UnityEngine;
using Xunit;

// The run: a pet with a grown leg walks on the move button; distance, obstacles, the reward and bonus boxes.
public class RunTests
{
	// A fresh pet that has grown a leg through the syringe; `before` runs ahead of the tutorial's skip (which
	// reloads the scene), to stand for what an earlier run left saved.
	internal static void WithALeg(System.Action before = null)
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		if (before != null) before();
		GameHarness.Act("click UITop OnSkipTutorialClick", "wait 3", "click UIBottom OnSyringeButtonClick", "wait 1",
			"click SyringeSlot_C_00 Pressed", "click SyringeSlot_C_00 UseSyringePressed", "wait 3",
			"press SyringeMechanic", "move 360 900", "move 360 600", "move 360 400", "move 360 330", "wait 2", "release",
			"click UIMessageBox OnCancelClick");
		Player.AdvanceClock(60);
		GameHarness.Act("wait 2");
		Assert.Equal(1, PlayerPrefs.GetInt("MutationCount"));
	}

	static float Meters(string label)
	{
		return float.Parse(GameHarness.Label(label).TrimEnd('m'), System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TheMoveButtonWalksThePetAndTheDistanceIsKept()
	{
		WithALeg();
		Assert.Equal("0m", GameHarness.Label("_distanceLabel"));
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 3");
		float walked = Meters("_distanceLabel");
		Assert.True(walked > 1, "walked " + walked);
		Assert.Equal(walked, Meters("_furthestDistanceLabel"));
		Assert.Contains("on leaderboard_distance", GameHarness.Log);
		Assert.Equal(walked, PlayerPrefs.GetFloat("FurthestDistanceTravelled"), 1);
		Assert.True(PlayerPrefs.GetFloat("PetPos") > 1);
		// Turned off, the pet comes to rest within a few seconds, short of the reward box at 8m.
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 3");
		float stopped = Meters("_distanceLabel");
		GameHarness.Act("wait 3");
		Assert.Equal(stopped, Meters("_distanceLabel"));
		Assert.Null(GameHarness.Label("RewardItemSlot0/_rewardAmountLabel"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ObstaclesComeInOrderAndTheirKillerTakesALeg()
	{
		WithALeg();
		GameObject first = GameObject.Find("ObstacleLand0");
		Assert.NotNull(first);
		Assert.Null(GameObject.Find("ObstacleLand2"));
		Transform killer = first.transform.Find("Killer");
		MyPet.tf.position = new Vector3(killer.position.x - 3, MyPet.tf.position.y, 0);
		// The reward box at 8 is behind it now and opens at once.
		GameHarness.Act("wait 1", "click UIProgressReward OnHideClick", "click UIActiveButtons OnMoveClick", "wait 4");
		Assert.Equal(0, PlayerPrefs.GetInt("MutationCount"));
		Assert.False(killer.gameObject.activeSelf);
		Assert.Null(GameHarness.Label("_diagnosisTitle"));

		// A new pet after a death meets the obstacles from the first again.
		GameHarness.Act("key X", "wait 5", "click UIDiagnosis NewGame", "wait 3");
		Assert.Equal("Concussion", GameHarness.Label("_diagnosisTitle"));
		first = GameObject.Find("ObstacleLand0");
		Assert.NotNull(first);
		Assert.True(first.transform.position.x < 100, "first obstacle at " + first.transform.position.x);
	}

	[Fact]
	public void TheRewardBoxBeforeTheTargetGrantsItsReward()
	{
		WithALeg();
		Assert.Equal("8m", GameHarness.Label("_rewardDistanceLabel"));
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 16");
		Assert.NotNull(GameHarness.Label("RewardItemSlot0/_rewardAmountLabel"));
		Assert.Equal("25/50", GameHarness.Label("_scoreLabel"));
		Assert.True(GameHarness.Log.Contains("SyringeSlot_Y_01/_nameLabel") || GameHarness.Label("_coinValueLabel") != "0");
		Assert.Equal(1, PlayerPrefs.GetInt("PetStage"));
		Assert.Equal(0f, Time.timeScale);
		GameHarness.Act("click UIProgressReward OnHideClick", "wait 1");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheBonusBoxAt500GrantsItsReward()
	{
		WithALeg(() => { PlayerPrefs.SetFloat("PetPos", 485); PlayerPrefs.SetInt("PetStage", 3); });
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 30");
		Assert.Equal("BONUS", GameHarness.Label("_rewardTypeLabel"));
		Assert.NotNull(GameHarness.Label("RewardItemSlot0/_rewardAmountLabel"));
		Assert.True(GameHarness.Log.Contains("SyringeSlot_Y_01/_nameLabel") || GameHarness.Label("_coinValueLabel") != "0");
		Assert.True(MyPet.distance > 499);
		Assert.Equal(3, PlayerPrefs.GetInt("PetStage"));
	}

	// A far trip's reward draws a rare syringe for each 8000 m; one drawn again is drawn anew, until all four are listed.
	[Fact]
	public void AFarRewardListsOneOfEachRareSyringe()
	{
		WithALeg(() => { PlayerPrefs.SetFloat("PetPos", 32492); PlayerPrefs.SetInt("PetStage", 13); });
		Random.InitState(1);
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 30");
		Assert.True(MyPet.distance > 32499);
		Assert.True(GameHarness.Shown("_myGrid/RewardItemSlot2"));
	}

	[Fact]
	public void TheRecordMarkerShowsTheOldFurthestDistanceOnce()
	{
		WithALeg(() => PlayerPrefs.SetFloat("FurthestDistanceTravelled", 10.5f));
		GameObject marker = GameObject.Find("LastProgressMarker");
		Assert.Null(marker);
		GameHarness.Act("click UIActiveButtons OnMoveClick", "wait 2");
		marker = GameObject.Find("LastProgressMarker");
		Assert.NotNull(marker);
		Assert.Equal("10.5m", marker.GetComponentInChildren<TextMesh>().text);
	}
}
