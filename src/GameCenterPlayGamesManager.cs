using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using Prime31;
using System.Collections.Generic;

[System.Serializable]
public class AchievementInfo {
    // e.g. "GameCenterPlayGamesAchievementCurrentCompleted{0}"
    const string PREF_ACHIEVEMENT_CURRENT_COMPLETED = "GameCenterPlayGamesAchievementCurrentCompleted";

    public AchievementName achievementName;
    public int[] requirementArray;

    public string achievementIdIOS;
    public string[] achievementIdAndroidArray;

    public bool isIncrement = true;

    public int currentCompleted {
        get {
            return PlayerPrefs.GetInt(PREF_ACHIEVEMENT_CURRENT_COMPLETED + achievementName);
        }
        set {
            PlayerPrefs.SetInt(PREF_ACHIEVEMENT_CURRENT_COMPLETED + achievementName, value);
        }
    }
}

public class GameCenterPlayGamesManager : MonoBehaviour {

    // e.g. "GameCenterPlayGamesCachedHighScore{0}"
    const string PREF_CACHED_HIGH_SCORE = "GameCenterPlayGamesCachedHighScore";

    static GameCenterPlayGamesManager _instance;

    [SerializeField]
    string[] _leaderboardIdIOSArray;
    [SerializeField]
    string[] _leaderboardIdAndroidArray;

    [SerializeField]
    AchievementInfo[] _achievementInfoArray;

    [SerializeField]
    bool _loadTopScores;

    [SerializeField]
    bool _debugMode;

    public static event UnityAction<LeaderboardName, long> onMyScoreLoadedEvent;
    public static event UnityAction<LeaderboardName, List<long>> onTopScoresLoadedEvent;

    string[] _leaderboardIdArray {
        get {
#if UNITY_IOS && !UNITY_EDITOR
            {
                return _leaderboardIdIOSArray;
            }
#else
            return _leaderboardIdAndroidArray;
#endif
        }
    }

    static TimeScope _curRetrivingTimeScope = TimeScope.AllTime;

    static Dictionary<LeaderboardName, bool> _isMyScoreLoadedDict = new Dictionary<LeaderboardName, bool>();

    void Awake() {
        _instance = this;
        // Res: http://prime31.com/unitypluginsdoc/3649
        GPGManager.authenticationSucceededEvent += PlayerAuthenticated;

        GPGManager.loadScoresSucceededEvent += ProcessTopScores;
        GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += ProcessMyScore;

        GPGManager.reloadDataForKeySucceededEvent += LoadOnlineAchievements;

        // Initialize _isMyScoreLoadedDict
        for (int i = 0, length = (int)LeaderboardName._LastDoNotUse; i < length; i++) {
            _isMyScoreLoadedDict[(LeaderboardName)i] = false;
        }
    }

    void Start() {
        PlayGameServices.attemptSilentAuthentication();
    }

    static bool _isAutheticated = false;
    static void PlayerAuthenticated(string param) {
        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:PlayerAuthenticated({0}) - _isAutheticated:{1}", param, _isAutheticated));
        }

        if (_isAutheticated)
            return;

        DoPlayerAutheticated();

        for (int i = 0, length = (int)LeaderboardName._LastDoNotUse; i < length; i++) {
            PlayGameServices.loadCurrentPlayerLeaderboardScore(_instance._leaderboardIdArray[i], GPGLeaderboardTimeScope.AllTime, false);
        }

        // Offline scores.
        CheckOfflineHighScores();
    }

    static void DoPlayerAutheticated() {
        _isAutheticated = true;

        if (_instance._loadTopScores) {
            DownloadLeaderboard();
        }
    }

    static void ProcessTopScores(List<GPGScore> scores) {
        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGameManager:ProcessTopScores({0}) - _curRetrivingTimeScope: {1}", scores.Count, _curRetrivingTimeScope));
            Utils.logObject(scores);
        }

        if (scores == null || scores.Count == 0) return;

        // Because one load request only contains one type of Leaderboard, so I can just use scores[0] as comparison.
        LeaderboardName ln = GetLeaderboardName(scores[0]);
        DoProcessTopScores(ln, GetScoresList(scores));
    }

    static void DoProcessTopScores(LeaderboardName leaderboardName, List<long> scores) {
        if (onTopScoresLoadedEvent != null)
            onTopScoresLoadedEvent(leaderboardName, scores);
    }

    static void ProcessMyScore(GPGScore score) {
        LeaderboardName ln = GetLeaderboardName(score);
        if (ln == LeaderboardName._LastDoNotUse)
            return;

        if (_isMyScoreLoadedDict[ln])
            return;
        _isMyScoreLoadedDict[ln] = true;

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:ProcessMyScore()"));
            Utils.logObject(score);
        }

        DoMyScoreLoaded(ln, score.value);
    }

    static void DoMyScoreLoaded(LeaderboardName leaderboardName, long score) {
        if (onMyScoreLoadedEvent != null)
            onMyScoreLoadedEvent(leaderboardName, score);
    }

    public static void ShowLeaderboards() {
        PlayGameServices.showLeaderboards();
    }

    public static void ShowLeaderboard(LeaderboardName leaderboardName, TimeScope timeScope = TimeScope.AllTime) {
        PlayGameServices.showLeaderboard(_instance._leaderboardIdArray[(int)leaderboardName]);
    }

    public static void ShowAchievements() {
#if UNITY_IOS && !UNITY_EDITOR
        Social.ShowAchievementsUI();
#else
        PlayGameServices.showAchievements();
#endif
    }

    public static void ShowCustomNotificationBanner(string title, string message, float duration) {
    }
    #region Leaderboards

    public static void DownloadLeaderboard(TimeScope timeScope = TimeScope.AllTime) {
        if (_instance._debugMode) {
            Debug.Log("GameCenterPlayGamesManager:DownloadLeaderboard(" + timeScope + ")");
        }

        for (int i = 0, length = (int)LeaderboardName._LastDoNotUse; i < length; i++) {
            _curRetrivingTimeScope = timeScope;
            PlayGameServices.loadScoresForLeaderboard(_instance._leaderboardIdArray[i], TimeScope2GPGLeaderboardTimeScope(timeScope), false);
        }
    }

    public static void ReportLeaderboard(LeaderboardName leaderboardName, long score) {
        if (!_isAutheticated) return;

        int index = (int)leaderboardName;
        if (index >= _instance._leaderboardIdArray.Length) {
            Debug.Log(string.Format("GameCenterPlayGameManager:ReportSurvivalScore - leaderboard index ({0}) out of bound.", index));
            return;
        }

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGameManager:ReportSurvivalScore({0},{1})", leaderboardName, score));
        }

        PlayGameServices.submitScore(_instance._leaderboardIdArray[index], score);
    }

    static long GetCachedHighScore(LeaderboardName ln) {
        return PlayerPrefs.GetInt(PREF_CACHED_HIGH_SCORE + ln.ToString());
    }

    static void SetCachedHighScore(LeaderboardName ln, int value) {
        if (value > GetCachedHighScore(ln))
            PlayerPrefs.SetInt(PREF_CACHED_HIGH_SCORE + ln.ToString(), value);
    }

    static void CheckOfflineHighScores() {
        for (int i = 0, length = (int)LeaderboardName._LastDoNotUse; i < length; i++) {
            LeaderboardName ln = (LeaderboardName)i;
            long score = GetCachedHighScore(ln);
            if (score > 0) {
                Debug.Log(string.Format("GameCenterPlayGamesManager:CheckOfflineHighscores - Report a offline {0} score: {1}", ln, score));
                ReportLeaderboard(ln, score);
                PlayerPrefs.SetInt(PREF_CACHED_HIGH_SCORE + ln.ToString(), 0);
            }
        }
    }

    #endregion
    #region Achievements

    public static void ReportAchievements(AchievementName achievementName, int totalOrIncrement = 1) {
        if (!_isAutheticated) return;

        int index = (int)achievementName;
        if (index >= _instance._achievementInfoArray.Length) {
            Debug.Log(string.Format("GameCenterPlayGameManager:ReportAchievements - achievement index ({0}) out of bound.", index));
            return;
        }

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:ReportAchievements({0},{1})", achievementName, totalOrIncrement));
        }

        AchievementInfo achievementInfo = _instance._achievementInfoArray[index];

        if (achievementInfo.isIncrement) {
            achievementInfo.currentCompleted += totalOrIncrement;
        } else {
            achievementInfo.currentCompleted = totalOrIncrement;
        }

        for (int i = 0, length = achievementInfo.requirementArray.Length; i < length; i++) {
            if (achievementInfo.isIncrement) {
                if (achievementInfo.requirementArray[i] == 1) {
                    PlayGameServices.unlockAchievement(achievementInfo.achievementIdAndroidArray[i]);
                } else {
                    PlayGameServices.incrementAchievement(achievementInfo.achievementIdAndroidArray[i], totalOrIncrement);
                }
            } else if (achievementInfo.currentCompleted >= achievementInfo.requirementArray[i]) {
                PlayGameServices.unlockAchievement(achievementInfo.achievementIdAndroidArray[i]);
            }
        }
    }

    public static void ReportOneOffAchievements(AchievementName achievementName, long total) {
        if (!_isAutheticated) return;

        int index = (int)achievementName;
        if (index >= _instance._achievementInfoArray.Length) {
            Debug.Log(string.Format("GameCenterPlayGameManager:ReportOneOffAchievements - achievement index ({0}) out of bound.", index));
            return;
        }

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:ReportOneOffAchievements({0},{1})",
                achievementName, total));
        }

        AchievementInfo achievementInfo = _instance._achievementInfoArray[index];
        for (int i = 0, length = achievementInfo.requirementArray.Length; i < length; i++) {
            if (total >= achievementInfo.requirementArray[i]) {
                PlayGameServices.unlockAchievement(achievementInfo.achievementIdAndroidArray[i]);
            }
        }
    }

    // Keep this for doing a full scale achievement check every time player open the game.
    // Offline achivement reports are not full proof yet, tho.
    static void LoadOnlineAchievements(string key) {
        if (key != "GPGModelAllAchievementMetadataKey")
            return;

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:LoadOnlineAchievements()"));
        }

        List<GPGAchievementMetadata> achievementMetadatas = PlayGameServices.getAllAchievementMetadata();

        if (_instance._debugMode) {
            Debug.Log(string.Format("GameCenterPlayGamesManager:LoadOnlineAchievements - achievementMetadatas.Count={0}:", achievementMetadatas.Count));
            Utils.logObject(achievementMetadatas);
        }

        foreach (GPGAchievementMetadata achievementMetadata in achievementMetadatas) {
            foreach (AchievementInfo achievementInfo in _instance._achievementInfoArray) {
                for (int i = 0, l = achievementInfo.requirementArray.Length; i < l; i++) {
                    if (achievementMetadata.achievementId == achievementInfo.achievementIdAndroidArray[i]) {
                        if (achievementInfo.isIncrement) {
                            if (achievementInfo.currentCompleted > achievementMetadata.completedSteps) {
                                PlayGameServices.incrementAchievement(achievementInfo.achievementIdAndroidArray[i], achievementInfo.currentCompleted - achievementMetadata.completedSteps);
                            } else if (achievementInfo.currentCompleted < achievementMetadata.completedSteps) {
                                achievementInfo.currentCompleted = achievementMetadata.completedSteps;
                            }
                        } else if (achievementInfo.currentCompleted >= achievementInfo.requirementArray[i]) {
                            PlayGameServices.unlockAchievement(achievementInfo.achievementIdAndroidArray[i]);
                        }
                    }
                }
            }
        }
    }

    public static AchievementInfo GetAchievementInfo(AchievementName achievementName) {
        if (_instance == null)
            return null;

        int index = (int)achievementName;
        if (index >= _instance._achievementInfoArray.Length) {
            Debug.Log(string.Format("GameCenterPlayGameManager:GetAchievementInfo - achievement index ({0}) out of bound.", index));
            return null;
        }

        return _instance._achievementInfoArray[index];
    }

    public static void SetAchievementInfoCurrentCompleted(AchievementName achievementName, int score) {
        AchievementInfo achievementInfo = GetAchievementInfo(achievementName);
        if (achievementInfo == null)
            return;
        achievementInfo.currentCompleted = score;
    }

    #endregion

    static GPGLeaderboardTimeScope TimeScope2GPGLeaderboardTimeScope(TimeScope timeScope) {
        return (GPGLeaderboardTimeScope)((int)timeScope + 1);
    }

    static LeaderboardName GetLeaderboardName(GPGScore gScore) {
        for (int i = 0, length = (int)LeaderboardName._LastDoNotUse; i < length; i++)
            if (gScore.leaderboardId == _instance._leaderboardIdArray[i])
                return (LeaderboardName)i;
        
        return LeaderboardName._LastDoNotUse;
    }

    static List<long> GetScoresList(List<GPGScore> gScores) {
        List<long> retList = new List<long>();
        foreach (GPGScore score in gScores) {
            retList.Add(score.value);
        }
        return retList;
    }
}
