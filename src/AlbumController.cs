/*
 * Forwards album UI button presses to static AlbumManager calls; the share button also opens
 * ShareManager and records an analytics event.
 */
using UnityEngine;

public class AlbumController : MonoBehaviour
{
	public void HideAlbumButtonPressed ()
	{
		AlbumManager.ToggleAlbum (false);
	}

	public void ShareButtonPressed ()
	{
		ShareManager.Show ();
		GameAnalytics.ShowAlbumShareEvent ();
	}

	public void DeleteButtonPressed ()
	{
		AlbumManager.DeleteSelectedSlot ();
	}

	public void RightArrowPressed ()
	{
		AlbumManager.ScrollAlbum (ScrollDirection.Right);
	}

	public void LeftArrowPressed ()
	{
		AlbumManager.ScrollAlbum (ScrollDirection.Left);
	}
}
