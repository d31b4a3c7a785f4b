// Stand-in for Unity Ads (UnityEngine.Advertisements), plain: ready once initialized; a shown video plays to its end at once, its result coming on the next frame.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		static bool _initialized;

		// Set only by tests: not initialized.
		public static void ResetForTests() { _initialized = false; }
		public static bool isSupported { get { return true; } }
		public static void Initialize(string appId, bool testMode) { _initialized = true; }
		public static bool IsReady(string placementId) { return _initialized; }

		public static void Show(string placementId, ShowOptions options) {
			ShowResult result = _initialized ? ShowResult.Finished : ShowResult.Failed;
			Player.Log("[UnityAds] " + placementId + ": " + result);
			if (options != null && options.resultCallback != null) Player.nextFrame.Add(() => options.resultCallback(result));
		}
	}
}
