/*
 * Checks the first boot and a second launch: the greeting, the first need, the analytics calls and
 * the files saved between runs.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootGreetsThePetThenAsksForANeed()
	{
		GameHarness.Boot();
		GameHarness.Act("wait 1");
		Assert.Contains("[Umeng] page begin Game", GameHarness.Log);
		Assert.Equal("Hi I'm Brian", GameHarness.Label("_statsLabel"));
		GameHarness.Act("wait 60");
		// Within a minute the greeting gives way to one of the four needs, and nothing has thrown.
		Assert.Contains(GameHarness.Label("_statsLabel"), new[] { "Bored", "Dirty", "Tired", "HUNGRY" });
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ASecondLaunchResumesTheSavedPet()
	{
		// Both runs are separate programs on one data folder, so the second finds what the first
		// saved.
		string data = GameHarness.NewDataFolder();
		string first = GameHarness.RunProgram(data, "wait 5\nquit\n");
		Assert.Contains("page begin Game", first);
		Assert.True(File.Exists(Path.Combine(data, "PlayerPrefs.json")));
		// The first run leaves the preferences file and two .dat files.
		Assert.Equal(2, Directory.GetFiles(data, "*.dat").Length);
		string second = GameHarness.RunProgram(data, "wait 5\nquit\n");
		Assert.DoesNotContain("Create new", second);
		Assert.Contains("[Umeng] event install", first);
		// The install event is sent only by the first launch.
		Assert.DoesNotContain("[Umeng] event install", second);
	}
}
