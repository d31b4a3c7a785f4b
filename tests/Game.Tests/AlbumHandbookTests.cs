/*
 * Drives the game through scripted sessions to check the photo album, sharing and the handbook.
 * Two styles are used. One runs whole program sessions on a data folder and reads the captured
 * output. The other boots once and steps with Act while reading Log and the static managers.
 * Running a second session on the same folder checks what was saved: photo files and read handbook
 * pages.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 13: photos, the album, the handbook and sharing.
public class AlbumHandbookTests
{
	/// <summary>
	/// Regex.Escape makes brackets such as "[Screenshot]" match literally, and the result counts
	/// non-overlapping occurrences.
	/// </summary>
	static int Count(string output, string text)
	{
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	[Fact]
	public void CameraPhotosFillTheAlbumWhichPagesSharesDeletesAndListsThemAfterARestart()
	{
		string data = GameHarness.NewDataFolder();
		// Two camera clicks add two photos to the one already in the folder, giving 3/3. The left
		// arrow moves to 2/3, which is the first camera photo. Share and delete act on that photo,
		// which leaves 2/2; a second left arrow shows 1/2.
		string first = GameHarness.RunProgram(data, "wait 2\nclick UITop OnSkipTutorialClick\nwait 2\nclick UITop OnCameraClick\nwait 1\nclick UITop OnCameraClick\nwait 1\n"
			+ "click UIBottom OnGameMenuButtonClick\nclick UIMenu OnAlbumButtonClick\nwait 1\nclick UIAlbum LeftArrowPressed\nwait 1\n"
			+ "click UIAlbum ShareButtonPressed\nclick UIAlbum DeleteButtonPressed\nwait 1\nclick UIAlbum LeftArrowPressed\nwait 1\nclick UIAlbum HideAlbumButtonPressed\nquit\n");
		Assert.Contains("[Screenshot] " + Path.Combine(data, "1Ideath_2.png"), first);
		Assert.Contains("UIAlbum/_panelGO/_pictureCountLabel: 3/3", first);
		Assert.Contains("UIAlbum/_panelGO/_pictureCountLabel: 2/3", first);
		Assert.Contains("http://www.calririo.com/brian/dl / " + Path.Combine(data, "1Ideath_1.png"), first);
		Assert.Contains("[Umeng] event share_album", first);
		Assert.Contains("UIAlbum/_panelGO/_pictureCountLabel: 2/2", first);
		Assert.Contains("UIAlbum/_panelGO/_pictureCountLabel: 1/2", first);
		// Only the start photo and the second camera photo are left on disk, and they are sorted
		// so the order does not depend on the file system.
		Assert.Equal(new[] { "1I0.png", "1Ideath_2.png" }, Directory.GetFiles(data, "*.png").Select(Path.GetFileName).OrderBy(n => n).ToArray());

		// A bare restart rebuilds the album from the two files on disk, so the counter reads 2/2
		// again.
		string second = GameHarness.RunProgram(data, "wait 2\nquit\n");
		Assert.Contains("UIAlbum/_panelGO/_pictureCountLabel: 2/2", second);
	}

	// A full-screen selfie is written where its coroutine waits, so it reaches the album; a delayed quick share is shared.
	[Fact]
	public void AFullScreenSelfieReachesTheAlbumAndADelayedQuickShareIsShared()
	{
		string data = GameHarness.Boot();
		GameHarness.Act("wait 2", "click UITop OnSkipTutorialClick", "wait 2");
		// The count is read first because the photo numbering continues from it: the next file is
		// named 1I{count}.png.
		int count = AlbumManager.albumItemCount;
		ShareManager.TakeScreenshot(true, false);
		GameHarness.Act("wait 1");
		Assert.Contains("[Screenshot] " + Path.Combine(data, "1I" + count + ".png"), GameHarness.Log);
		Assert.Equal(count + 1, AlbumManager.albumItemCount);

		// The share handler reports a path. This shows that the delayed quick screenshot was
		// written as 1I{count+1}.png but did not add to the album count.
		string shared = null;
		ShareManager.onQuickShareEvent += p => shared = p;
		ShareManager.QuickScreenshot(true, 0.5f);
		GameHarness.Act("wait 2");
		Assert.Equal(Path.Combine(data, "1I" + (count + 1) + ".png"), shared);
		Assert.Equal(count + 1, AlbumManager.albumItemCount);
		Assert.Empty(GameHarness.Exceptions);
	}

	[Fact]
	public void ADeathTakesFivePhotosSharesOneUnlocksItsHandbookPageAndReadPagesAreKept()
	{
		string data = GameHarness.NewDataFolder();
		// Ninety seconds with no care lets the pet die. The first handbook click happens while the
		// pet is dead, the second after the revive and the third after the page was read.
		string first = GameHarness.RunProgram(data, "wait 90\nclick UIBottom OnHandbookButtonClick\nclick UIDiagnosis ShareButtonPressed\nclick UIDiagnosis ShowRevivePanel\nwait 2\n"
			+ "click UIBottom OnHandbookButtonClick\nwait 1\nclick UIHandbook OnHideHandbookClick\nwait 1\nclick UIBottom OnHandbookButtonClick\nquit\n");
		Assert.Contains("[Umeng] page begin Dead", first);
		// A death takes five photos, all named with the "1Ideath_" prefix.
		Assert.Equal(5, Count(first, "[Screenshot] " + Path.Combine(data, "1Ideath_")));
		Assert.Contains("[Share] Brian - Pet Evolution", first);
		// Hidden while dead, the handbook button shows the new page after the revive; once read it hides.
		Assert.Equal(2, Count(first, "no shown button for click UIBottom OnHandbookButtonClick"));
		Assert.Contains("UIHandbook/_panelGO/_descriptionLabel: Play with your pet when it's bored by poking him.", first);
		// The revive deletes the death photos.
		Assert.Equal(new[] { "1I0.png" }, Directory.GetFiles(data, "*.png").Select(Path.GetFileName).ToArray());

		string second = GameHarness.RunProgram(data, "wait 2\nclick UIBottom OnHandbookButtonClick\nclick UITop OnSkipTutorialClick\nwait 2\n"
			+ "click UIBottom OnGameMenuButtonClick\nclick UIMenu OnHandbookButtonClick\nwait 1\nquit\n");
		// On the restart the handbook button stays hidden because the page was already read. The
		// menu route still lists that one page.
		Assert.Contains("no shown button for click UIBottom OnHandbookButtonClick", second);
		Assert.Contains("UIHandbook/_panelGO/_pictureCountLabel: 1/1", second);
		Assert.Contains("UIHandbook/_panelGO/_descriptionLabel: Play with your pet when it's bored by poking him.", second);
	}
}
