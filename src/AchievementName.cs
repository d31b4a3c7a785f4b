/// <summary>
/// Achievements; the value indexes GameCenterPlayGamesManager._achievementInfoArray, so that array
/// lists them in this order. The name is part of a PlayerPrefs key.
/// </summary>
public enum AchievementName {
	Mutations = 0,
	LimbMutations,
	WingMutations,
	LegMutations,
	HeadMutations,
	Distance
}
