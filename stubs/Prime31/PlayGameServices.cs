// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager, GPG* types), plain: signs in at once and keeps scores, achievements and snapshots in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public enum GPGLeaderboardTimeScope { Today = 1, ThisWeek = 2, AllTime = 3 }
	public enum GPGSnapshotConflictPolicy { MOST_RECENTLY_MODIFIED }

	public class GPGScore {
		public string leaderboardId;
		public long value;
	}

	public class GPGAchievementMetadata {
		public string achievementId;
		public int completedSteps;
	}

	public class GPGSnapshot {
		public byte[] snapshotData;
	}

	// Raises the plug-in's events (on a device they come from the native side).
	public class GPGManager : MonoBehaviour {
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<string> loadSnapshotFailedEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;

		// Signed in, then the achievement metadata is reloaded, as the plug-in does after sign-in.
		internal static void RaiseSignedIn(string playerId) {
			if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
			if (reloadDataForKeySucceededEvent != null) reloadDataForKeySucceededEvent("GPGModelAllAchievementMetadataKey");
		}

		internal static void RaiseScores(List<GPGScore> scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(scores); }
		internal static void RaisePlayerScore(GPGScore score) { if (loadCurrentPlayerLeaderboardScoreSucceededEvent != null) loadCurrentPlayerLeaderboardScoreSucceededEvent(score); }

		internal static void RaiseSnapshotLoaded(GPGSnapshot snapshot, string error) {
			if (snapshot != null && loadSnapshotSucceededEvent != null) loadSnapshotSucceededEvent(snapshot);
			if (snapshot == null && loadSnapshotFailedEvent != null) loadSnapshotFailedEvent(error);
		}

		internal static void RaiseSnapshotSaved(string error) {
			if (error == null && saveSnapshotSucceededEvent != null) saveSnapshotSucceededEvent();
			if (error != null && saveSnapshotFailedEvent != null) saveSnapshotFailedEvent(error);
		}

		internal static void Clear() {
			authenticationSucceededEvent = null;
			reloadDataForKeySucceededEvent = null;
			loadScoresSucceededEvent = null;
			loadCurrentPlayerLeaderboardScoreSucceededEvent = null;
			loadSnapshotSucceededEvent = null;
			loadSnapshotFailedEvent = null;
			saveSnapshotSucceededEvent = null;
			saveSnapshotFailedEvent = null;
		}
	}

	public class PlayGameServices {
		// The one local player this stand-in signs in.
		const string PLAYER_ID = "local-player";
		static bool _signedIn;
		static Dictionary<string, long> _bestScores = new Dictionary<string, long>();
		static Dictionary<string, int> _achievementSteps = new Dictionary<string, int>();
		static HashSet<string> _unlocked = new HashSet<string>();
		static Dictionary<string, byte[]> _snapshots = new Dictionary<string, byte[]>();

		// Set only by tests: signed out, nothing kept, no listeners.
		public static void ResetForTests() {
			_signedIn = false;
			_bestScores.Clear();
			_achievementSteps.Clear();
			_unlocked.Clear();
			_snapshots.Clear();
			GPGManager.Clear();
		}

		public static void attemptSilentAuthentication() {
			_signedIn = true;
			Player.Log("[PlayGames] signed in as " + PLAYER_ID);
			GPGManager.RaiseSignedIn(PLAYER_ID);
		}

		public static bool isSignedIn() { return _signedIn; }
		public static void showLeaderboards() { Player.Log("[PlayGames] show leaderboards"); }
		public static void showLeaderboard(string leaderboardId) { Player.Log("[PlayGames] show leaderboard " + leaderboardId); }
		public static void showAchievements() { Player.Log("[PlayGames] show achievements"); }

		// Keeps the best score per leaderboard (every time scope sees it).
		public static void submitScore(string leaderboardId, long score) {
			long best;
			if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best) { _bestScores[leaderboardId] = score; }
			Player.Log("[PlayGames] score " + score + " on " + leaderboardId);
		}

		// Only this player's scores are kept, so the top scores are at most this one.
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial) {
			List<GPGScore> scores = new List<GPGScore>();
			GPGScore score = KeptScore(leaderboardId);
			if (score != null) scores.Add(score);
			GPGManager.RaiseScores(scores);
		}

		// Answers only when the player has a score on that leaderboard.
		public static void loadCurrentPlayerLeaderboardScore(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial) {
			GPGScore score = KeptScore(leaderboardId);
			if (score != null) GPGManager.RaisePlayerScore(score);
		}

		static GPGScore KeptScore(string leaderboardId) {
			long best;
			if (leaderboardId == null || !_bestScores.TryGetValue(leaderboardId, out best)) return null;
			GPGScore score = new GPGScore();
			score.leaderboardId = leaderboardId;
			score.value = best;
			return score;
		}

		public static void unlockAchievement(string achievementId) {
			if (_unlocked.Add(achievementId)) Player.Log("[PlayGames] achievement unlocked " + achievementId);
			if (!_achievementSteps.ContainsKey(achievementId)) _achievementSteps[achievementId] = 0;
		}

		public static void incrementAchievement(string achievementId, int numSteps) {
			int steps;
			_achievementSteps.TryGetValue(achievementId, out steps);
			_achievementSteps[achievementId] = steps + numSteps;
			Player.Log("[PlayGames] achievement " + achievementId + " steps " + (steps + numSteps));
		}

		// The achievements this player has touched (no others are configured).
		public static List<GPGAchievementMetadata> getAllAchievementMetadata() {
			List<GPGAchievementMetadata> list = new List<GPGAchievementMetadata>();
			foreach (KeyValuePair<string, int> pair in _achievementSteps) {
				GPGAchievementMetadata meta = new GPGAchievementMetadata();
				meta.achievementId = pair.Key;
				meta.completedSteps = pair.Value;
				list.Add(meta);
			}
			return list;
		}

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy) {
			string error = null;
			if (!_signedIn) error = "not signed in";
			else if (!createIfMissing && !_snapshots.ContainsKey(snapshotName)) error = "snapshot not found: " + snapshotName;
			else _snapshots[snapshotName] = (byte[])data.Clone();
			Player.Log("[PlayGames] save snapshot " + snapshotName + (error == null ? " (" + data.Length + " bytes)" : ": " + error));
			GPGManager.RaiseSnapshotSaved(error);
		}

		public static void loadSnapshot(string snapshotName) {
			byte[] data;
			GPGSnapshot snapshot = null;
			if (_signedIn && _snapshots.TryGetValue(snapshotName, out data)) {
				snapshot = new GPGSnapshot();
				snapshot.snapshotData = (byte[])data.Clone();
			}
			GPGManager.RaiseSnapshotLoaded(snapshot, _signedIn ? "snapshot not found: " + snapshotName : "not signed in");
		}
	}
}
