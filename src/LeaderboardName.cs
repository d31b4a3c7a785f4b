/// <summary>
/// Leaderboards; the value indexes the leaderboard id arrays. _LastDoNotUse must stay last: it is
/// the count of leaderboards and the "not found" answer.
/// </summary>
public enum LeaderboardName {
	Distance = 0,
	_LastDoNotUse
}
