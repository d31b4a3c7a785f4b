// Stand-in for Prime31's Chartboost plug-in (global static class), plain: a cached ad is ready and plays to its end at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Chartboost {
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string, string> didFailToLoadRewardedVideoEvent;
	public static event Action<string, string> didFinishRewardedVideoEvent;
	public static event Action<int> didCompleteRewardedVideoEvent;
	static bool _initialized;
	// "kind:location" of each cached ad; the SDK's auto-cache refills a location after a show, so it stays.
	static HashSet<string> _cached = new HashSet<string>();

	// Set only by tests: not initialized, nothing cached, no listeners.
	public static void ResetForTests() {
		_initialized = false;
		_cached.Clear();
		didFinishInterstitialEvent = null;
		didFailToLoadRewardedVideoEvent = null;
		didFinishRewardedVideoEvent = null;
		didCompleteRewardedVideoEvent = null;
	}

	public static void init(string appIdAndroid, string appSignatureAndroid, string appIdIOS, string appSignatureIOS, bool shouldRequestInterstitialsInFirstSession) { _initialized = true; }

	static bool Cache(string kind, string location) {
		if (_initialized) _cached.Add(kind + ":" + location);
		else Player.Log("[Chartboost] not initialized, cannot cache " + kind + " " + location);
		return _initialized;
	}

	public static void cacheInterstitial(string location) { Cache("interstitial", location); }
	public static void cacheMoreApps(string location) { Cache("moreApps", location); }

	public static void cacheRewardedVideo(string location) {
		if (!Cache("rewardedVideo", location) && didFailToLoadRewardedVideoEvent != null) { didFailToLoadRewardedVideoEvent(location, "not initialized"); }
	}

	public static bool hasCachedInterstitial(string location) { return _cached.Contains("interstitial:" + location); }
	public static bool hasCachedMoreApps(string location) { return _cached.Contains("moreApps:" + location); }
	public static bool hasCachedRewardedVideo(string location) { return _cached.Contains("rewardedVideo:" + location); }

	public static void showInterstitial(string location) {
		if (!hasCachedInterstitial(location)) return;
		Player.Log("[Chartboost] interstitial " + location + " played");
		Player.nextFrame.Add(() => { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location, "close"); });
	}

	public static void showMoreApps(string location) { if (hasCachedMoreApps(location)) Player.Log("[Chartboost] more apps " + location + " shown"); }

	// Plays to its end, the events coming on the next frame: completion (the reward amount set on the dashboard; none is, so 0), then the close.
	public static void showRewardedVideo(string location) {
		if (!hasCachedRewardedVideo(location)) {
			if (didFailToLoadRewardedVideoEvent != null) didFailToLoadRewardedVideoEvent(location, "no ad cached");
			return;
		}
		Player.Log("[Chartboost] rewarded video " + location + " played");
		Player.nextFrame.Add(() => {
			if (didCompleteRewardedVideoEvent != null) didCompleteRewardedVideoEvent(0);
			if (didFinishRewardedVideoEvent != null) didFinishRewardedVideoEvent(location, "close");
		});
	}
}
