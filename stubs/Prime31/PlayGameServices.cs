// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager, GPG* types), plain: signs in at once and keeps
// scores, achievements and snapshots in a cloud folder (GAME_CLOUD_DIR, else the data folder's path + "-cloud"), across starts and installs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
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

		// Scores and achievement steps, kept in <cloud>/PlayGames.json; each snapshot is a file <cloud>/<name>.snapshot.
		class Kept {
			public Dictionary<string, long> bestScores = new Dictionary<string, long>();
			public Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
			public HashSet<string> unlocked = new HashSet<string>();
		}
		static Kept _kept;
		static string _keptFile;

		static string CloudDir {
			get {
				string p = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
				p = Path.GetFullPath(string.IsNullOrEmpty(p) ? Application.persistentDataPath.TrimEnd('/', '\\') + "-cloud" : p);
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// Read from the cloud folder when first needed (or when the folder is another).
		static Kept K {
			get {
				string f = Path.Combine(CloudDir, "PlayGames.json");
				if (_kept == null || f != _keptFile) {
					_keptFile = f;
					_kept = File.Exists(f) ? JsonConvert.DeserializeObject<Kept>(File.ReadAllText(f)) : new Kept();
				}
				return _kept;
			}
		}

		static void Write() { File.WriteAllText(_keptFile, JsonConvert.SerializeObject(_kept, Formatting.Indented)); }

		static string SnapshotFile(string snapshotName) { return Path.Combine(CloudDir, snapshotName + ".snapshot"); }

		// Set only by tests: signed out, no listeners; the kept state is read again from the cloud folder.
		public static void ResetForTests() {
			_signedIn = false;
			_kept = null;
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
			if (!K.bestScores.TryGetValue(leaderboardId, out best) || score > best) { K.bestScores[leaderboardId] = score; Write(); }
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
			if (leaderboardId == null || !K.bestScores.TryGetValue(leaderboardId, out best)) return null;
			GPGScore score = new GPGScore();
			score.leaderboardId = leaderboardId;
			score.value = best;
			return score;
		}

		public static void unlockAchievement(string achievementId) {
			if (K.unlocked.Add(achievementId)) Player.Log("[PlayGames] achievement unlocked " + achievementId);
			if (!K.achievementSteps.ContainsKey(achievementId)) K.achievementSteps[achievementId] = 0;
			Write();
		}

		public static void incrementAchievement(string achievementId, int numSteps) {
			int steps;
			K.achievementSteps.TryGetValue(achievementId, out steps);
			K.achievementSteps[achievementId] = steps + numSteps;
			Write();
			Player.Log("[PlayGames] achievement " + achievementId + " steps " + (steps + numSteps));
		}

		// The achievements this player has touched (no others are configured).
		public static List<GPGAchievementMetadata> getAllAchievementMetadata() {
			List<GPGAchievementMetadata> list = new List<GPGAchievementMetadata>();
			foreach (KeyValuePair<string, int> pair in K.achievementSteps) {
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
			else if (!createIfMissing && !File.Exists(SnapshotFile(snapshotName))) error = "snapshot not found: " + snapshotName;
			else File.WriteAllBytes(SnapshotFile(snapshotName), data);
			Player.Log("[PlayGames] save snapshot " + snapshotName + (error == null ? " (" + data.Length + " bytes)" : ": " + error));
			GPGManager.RaiseSnapshotSaved(error);
		}

		public static void loadSnapshot(string snapshotName) {
			GPGSnapshot snapshot = null;
			if (_signedIn && File.Exists(SnapshotFile(snapshotName))) {
				snapshot = new GPGSnapshot();
				snapshot.snapshotData = File.ReadAllBytes(SnapshotFile(snapshotName));
				Player.Log("[PlayGames] load snapshot " + snapshotName + " (" + snapshot.snapshotData.Length + " bytes)");
			}
			GPGManager.RaiseSnapshotLoaded(snapshot, _signedIn ? "snapshot not found: " + snapshotName : "not signed in");
		}
	}
}
