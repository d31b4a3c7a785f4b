using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Prime31;
using Xunit;

// Issue 14: local save, cloud save, leaderboard and achievements, ads, analytics.
public class SaveAdsTests
{
	[Fact]
	public void SavesRoundTripFromAnEmptyFileAndAMissingOne()
	{
		string data = GameHarness.NewDataFolder();
		File.WriteAllBytes(Path.Combine(data, "Physics.dat"), new byte[0]);
		string first = GameHarness.RunProgram(data, "wait 2\nclick UITop OnSkipTutorialClick\nwait 2\nquit\n");
		Assert.Contains("GameSaveManager:Load - ServerGameSave=", first);
		Assert.Contains("GameSaveManager:Load(False) - Create new", first);
		Assert.Contains("Fresh Install!", first);
		Assert.Contains("[Umeng] event tutorial_7", first);
		Assert.True(new FileInfo(Path.Combine(data, "Physics.dat")).Length > 0);
		Assert.True(new FileInfo(Path.Combine(data, "Graphics.dat")).Length > 0);

		string second = GameHarness.RunProgram(data, "wait 2\nclick UIBottom OnGameMenuButtonClick\nquit\n");
		Assert.DoesNotContain("Create new", second);
		Assert.DoesNotContain("Fresh Install!", second);
		Assert.Contains("finishedTutorials=[1,2,3,4,5,6,7]", second.Replace(" ", ""));
		Assert.Contains("[Umeng] page begin MainMenu", second);
	}

	[Fact]
	public void CloudSaveUploadsAutoSyncAtMostEvery30sAndMergesTheSnapshotAtSignIn()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		Assert.Contains("[PlayGames] signed in", GameHarness.Log);
		// A NoSync write (as the fresh install's) is kept, not uploaded, even when signed in.
		GameSaveManager.SetBool("freshInstall", false, true, SyncBehaviour.NoSync);
		Assert.DoesNotContain("save snapshot", GameHarness.Log);
		Assert.False(Click("UITop OnInfoClick"));

		// A snapshot from another device: every lesson done, a longer lifetime distance.
		ServerGameSave remote = new ServerGameSave();
		remote.freshInstall = false;
		remote.finishedTutorials = new List<int> { 1, 2, 3, 4, 5, 6, 7 };
		remote.lifeTimeDistance = 4321;
		PlayGameServices.saveSnapshot("GameSave", true, remote.ToBytes(), "", GPGSnapshotConflictPolicy.MOST_RECENTLY_MODIFIED);
		PlayGameServices.attemptSilentAuthentication();
		Assert.Contains("GameSave:Merge", GameHarness.Log);
		Assert.Equal(4321L, ServerGameSave.instance.lifeTimeDistance);
		GameHarness.Act("wait 1");
		// The tutorial triggers were checked again: the info button is offered now.
		UnityEngine.Player.LogLines.Clear();
		Assert.True(Click("UITop OnInfoClick"));
		GameHarness.Act("click InfoPopUp OnToggleClick");

		// AutoSync: the first change waits out the 30 s since the last upload, further ones within it fold in.
		int before = Count("save snapshot GameSave");
		GameSaveManager.SetLong("lifeTimeDistance", 5000);
		GameSaveManager.SetLong("lifeTimeDistance", 6000);
		Assert.Equal(before, Count("save snapshot GameSave"));
		GameHarness.Act("wait 31");
		Assert.Equal(before + 1, Count("save snapshot GameSave"));
		// The lifetime distance is reported to its achievement every 10 s.
		Assert.Contains("[PlayGames] achievement unlocked achievement_distance_1000", GameHarness.Log);
		// MannualSync goes at once.
		GameSaveManager.SetInt("numUnlockedSlots", 9, true, SyncBehaviour.MannualSync);
		Assert.Equal(before + 2, Count("save snapshot GameSave"));
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void AFreshInstallMergesTheSnapshotAnotherLeftInTheCloud()
	{
		string cloud = GameHarness.NewDataFolder();
		string first = GameHarness.RunProgram(GameHarness.NewDataFolder(), "wait 9\npress Pet\nrelease\nwait 0.5\npress Pet\nrelease\nwait 0.5\npress Pet\nrelease\nwait 0.5\n"
			+ "click UIBottom OnSyringeButtonClick\nwait 1\nclick SyringeSlot_C_00 Pressed\nclick SyringeSlot_C_00 UseSyringePressed\nwait 3\n"
			+ "press SyringeMechanic\nmove 360 900\nmove 360 600\nmove 360 400\nmove 360 330\nwait 2\nrelease\nquit\n", cloud);
		Assert.Contains("[Umeng] event tutorial_1", first);
		Assert.Contains("[PlayGames] save snapshot GameSave", first);

		// Another phone: a fresh data folder, the same Play Games account.
		string data = GameHarness.NewDataFolder();
		string second = GameHarness.RunProgram(data, "wait 9\nquit\n", cloud);
		Assert.Contains("[PlayGames] load snapshot GameSave", second);
		Assert.Matches(@"GameSave:Merge - local=.*server=.*ownedSyringes=\{1:19\}.*finishedTutorials=\[1, 5\]", second);
		// The boredom lesson is done: the pet's first need is the next lesson's.
		Assert.Contains("_statsLabel: Dirty", second);
		Assert.DoesNotContain("_statsLabel: Bored", second);
		// The inventory takes the merged syringes at its next start.
		Assert.Equal(19, ServerGameSave.FromBytes(File.ReadAllBytes(Path.Combine(data, "Physics.dat"))).ownedSyringes[1]);
	}

	[Fact]
	public void BestDistanceRankAndAchievementsReachPlayGames()
	{
		GameHarness.Boot();
		// The player's score kept on the leaderboard from an earlier install.
		PlayGameServices.submitScore("leaderboard_distance", 25000);
		GameHarness.Act("wait 2");
		Assert.Equal("250m", GameHarness.Label("_furthestDistanceLabel"));
		GameHarness.Act("click UITop OnRankClick");
		Assert.Contains("[PlayGames] show leaderboard leaderboard_distance", GameHarness.Log);
		OptionsManager.ToggleOptions(true);
		GameHarness.Act("click UIOptions OnAchievementsClick");
		Assert.Contains("[PlayGames] show achievements", GameHarness.Log);
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void AVideoPaysItsRewardAndNoneReadyShowsNotAvailable()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 2", "click UITop OnSkipTutorialClick", "wait 2", "click UIBottom OnGameMenuButtonClick");
		Assert.DoesNotContain("OnGetAdsRatioFailed", GameHarness.Log);
		Assert.Equal("Video Poop", GameHarness.Label("_videoPoopLabel"));
		GameHarness.Act("click UIMenu OnPoopButtonClick", "wait 1");
		Assert.Matches(@"\[Chartboost\] rewarded video None played|\[UnityAds\] rewardedVideo: Finished", GameHarness.Log);
		Assert.Contains("[Umeng] page begin VideoAd", GameHarness.Log);
		Assert.Equal("I'm Pooping!", GameHarness.Label("_statsLabel"));
		// The burst pushes the pet on: its best distance goes to the leaderboard.
		GameHarness.Act("wait 2");
		Assert.Contains("[PlayGames] score", GameHarness.Log);

		// The server stand-in failing: the default networks are cached all the same.
		GameHarness.Boot();
		ServerManager.DOMAIN += "missing/";
		GameHarness.Act("wait 2");
		Assert.Contains("OnGetAdsRatioFailed", GameHarness.Log);
		Assert.True(AdsManager.isRewardedVideoAvailable);

		// No video ready: the menu says so and the poop video button does nothing.
		Chartboost.ResetForTests();
		UnityEngine.Advertisements.Advertisement.ResetForTests();
		GameHarness.Act("click UIBottom OnGameMenuButtonClick", "wait 11");
		Assert.Equal("Not Available", GameHarness.Label("_videoPoopLabel"));
		GameHarness.Act("click UIMenu OnPoopButtonClick");
		Assert.DoesNotContain("page begin VideoAd", GameHarness.Log);
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void AnEventVideoWithNoneReadyKeepsTheEventAndItsCancelGoesBackToTheGame()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 3");
		Chartboost.ResetForTests();
		UnityEngine.Advertisements.Advertisement.ResetForTests();
		GameHarness.Act("key R", "wait 1");
		EventCardItemSlot card = UIEvent.instance.eventGrid.GetComponentsInChildren<EventCardItemSlot>()[0];
		GameHarness.Act("click " + card.name + " EventCardPressed", "wait 2", "click AskForMoney WatchVideo");
		Assert.Equal(State.GameEvent, StateManager.currentState);
		GameHarness.Act("click AskForMoney Cancel", "wait 1");
		Assert.Equal(State.Game, StateManager.currentState);
		Assert.Equal(1f, UnityEngine.Time.timeScale);
		Assert.Empty(GameHarness.Exceptions);
	}

	// Whether the click found a shown button.
	static bool Click(string target)
	{
		GameHarness.Act("click " + target);
		return !GameHarness.Log.Contains("no shown button for click " + target);
	}

	static int Count(string text)
	{
		int n = 0;
		foreach (string l in UnityEngine.Player.LogLines) if (l.Contains(text)) n++;
		return n;
	}
}
