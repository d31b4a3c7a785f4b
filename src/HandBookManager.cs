using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of unlocked handbook pages, kept in unlock order, plus the set of pages already
/// viewed. Both lists are saved to PlayerPrefs as enum names.
/// </summary>
public class HandBookManager {

	public delegate void ToggleDelegate( bool show = true );
	public static event ToggleDelegate OnToggleHandbook;
	public static event ToggleDelegate OnToggleHandbookButton;

	private const string PREFS_HANDBOOK_CONTENTS = "HandbookContents";
	private const string PREFS_VIEWED_HANDBOOK_CONTENTS = "ViewedHandbookContents";

	private static List<HandbookData> _handbookContents = new List<HandbookData>();
	private static List<HandbookContentType> _viewedHandbookContent = new List<HandbookContentType>();

	/// <summary>
	/// Checks to see if player has viewed all handbook contents.
	/// </summary>
	/// <value>true if all content is viewed, false - otherwise</value>
	public static bool hasViewedAllContents {
		// True when there are no unlocked pages, so an empty handbook counts as fully viewed and
		// the button stays hidden.
		get {
			bool hasViewedAll = true;
			foreach ( HandbookData handbookData in _handbookContents ) {
				if ( !_viewedHandbookContent.Contains( handbookData.contentType ) ) {
					hasViewedAll = false;
				}
			}
			return hasViewedAll;
		}
	}

	public delegate void AddHandbookContentDelegate( HandbookData handbookData );
	public static event AddHandbookContentDelegate OnAddHandbookContent;

	public delegate void ScrollAlbumDelegate( ScrollDirection scrollDir );
	public static event ScrollAlbumDelegate OnScrollHandbook;

	/// <summary>
	/// Gets the first unviewed entry by order of appearance.
	/// </summary>
	/// <value>The get oldest unread item.</value>
	public static HandbookData getOldestUnreadItem {
		// Walks in unlock order, so this returns the earliest-unlocked page still unread, or null
		// when every page is read.
		get {
			foreach ( HandbookData handbookData in _handbookContents ) {
				if ( !_viewedHandbookContent.Contains( handbookData.contentType ) ) {
					return handbookData;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Loads saved handbook contents' types.
	/// </summary>
	public static void Load() {
		// Only the contents list is cleared. The viewed list is appended to, so calling Load twice
		// doubles its entries.
		_handbookContents.Clear();
		string[] saved = PlayerPrefsX.GetStringArray( PREFS_HANDBOOK_CONTENTS );
		for ( int i = 0; i < saved.Length; i++ ) {
			// Enum.Parse throws on a saved name that is no longer a member of HandbookContentType,
			// which stops the load partway.
			HandbookContentType type = ( HandbookContentType )System.Enum.Parse( typeof( HandbookContentType), saved[i] );
			_handbookContents.Add( new HandbookData( type ) );
		}

		saved = PlayerPrefsX.GetStringArray( PREFS_VIEWED_HANDBOOK_CONTENTS );
		for ( int i = 0; i < saved.Length; i++ ) {
			HandbookContentType type = ( HandbookContentType )System.Enum.Parse( typeof( HandbookContentType ), saved[i] );
			_viewedHandbookContent.Add( type );
		}
	}

	private static bool CheckHandbook( HandbookContentType newContent ) {
		foreach ( var handbookData in _handbookContents ) {
			if ( handbookData.contentType == newContent ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Replays every loaded page to the UI listeners, so Load must run before Init and the
	/// listeners must already be subscribed.
	/// </summary>
	public static void Init() {
		StateManager.OnDyingState += HideHandbookButton;
		StateManager.OnReviveState += ShowHandbookButton;

		foreach ( var handbookData in _handbookContents ) {
			if ( OnAddHandbookContent != null ) {
				OnAddHandbookContent( handbookData );
			}
		}

		// The button shows only while some unlocked page is unread.
		ShowHandbookButton();
	}

	private static void ShowHandbookButton() {
		if ( OnToggleHandbookButton != null ) {
			OnToggleHandbookButton( !hasViewedAllContents );
		}
	}

	private static void HideHandbookButton() {
		if ( OnToggleHandbookButton != null ) {
			OnToggleHandbookButton( false );
		}
	}

	/// <summary>
	/// Unlock a new handbook unit, which will be added to the end of album
	/// </summary>
	/// <param name="newContent">New content.</param>
	public static void UpdateHandbook( HandbookContentType newContent ) {
		// Duplicates are ignored, so each content type appears at most once in the album.
		if ( CheckHandbook( newContent ) ) {
			return;
		}

		HandbookData newData = new HandbookData( newContent );
		_handbookContents.Add( newData );

		// Save contents
		string[] savedString = new string[_handbookContents.Count];
		for ( int i = 0; i < _handbookContents.Count; i++ ) {
			savedString[i] = _handbookContents[i].contentType.ToString();
		}
		PlayerPrefsX.SetStringArray( PREFS_HANDBOOK_CONTENTS, savedString );

		if ( OnAddHandbookContent != null ) {
			OnAddHandbookContent( newData );
		}

		// A fresh unlock is unread, so this normally shows the button.
		ToggleHandBookbutton( !hasViewedAllContents );
	}

	/// <summary>
	/// Scroll the album
	/// </summary>
	/// <param name="scrollDirection">Direction to scroll the album in.</param>
	public static void ScrollHandbook( ScrollDirection scrollDirection ) {
		if ( OnScrollHandbook != null ) {
			OnScrollHandbook( scrollDirection );
		}
	}

	public static void UpdateViewedHandbookContent( HandbookContentType contentType ) {
		// Check if already viewed
		if ( _viewedHandbookContent.Contains( contentType ) ) {
			return;
		}

		// Add to viewed list
		_viewedHandbookContent.Add( contentType );

		string[] savedString = new string[_viewedHandbookContent.Count];
		for ( int i = 0; i < _viewedHandbookContent.Count; i++ ) {
			savedString[i] = _viewedHandbookContent[i].ToString();
		}

		// Re-save new content
		PlayerPrefsX.SetStringArray( PREFS_VIEWED_HANDBOOK_CONTENTS, savedString );

		// Unlike the other raisers, this has no null check, so it throws if no listener is
		// subscribed.
		OnToggleHandbookButton( !hasViewedAllContents );
	}

	/// <summary>
	/// Determines whether pet has viewed a specific handbook content type.
	/// </summary>
	/// <returns><c>true</c> if has viewed content; otherwise, <c>false</c>.</returns>
	/// <param name="contentType">Target handbook content type.</param>
	public static bool HasViewedContent( HandbookContentType contentType ) {
		return _viewedHandbookContent.Contains( contentType );
	}

	public static void ToggleHandbook( bool show = true ) {
		if ( OnToggleHandbook != null ) {
			OnToggleHandbook( show );
		}
	}

	public static void ToggleHandBookbutton( bool show = true ) {
		if ( OnToggleHandbookButton != null ) {
			OnToggleHandbookButton( show );
		}
	}

	/// <summary>
	/// This class is not a MonoBehaviour, so Unity never calls this.
	/// </summary>
	void OnDisable() {
		StateManager.OnDyingState -= HideHandbookButton;
		StateManager.OnReviveState -= ShowHandbookButton;
	}

}
