/// <summary>
/// How a change to the server game save is uploaded (GameSaveManager.SaveOnline). AutoSync uploads
/// at most once every 30 seconds, MannualSync at once. SaveOnline skips the upload only for None,
/// so NoSync is the same value as None: a NoSync change is kept and goes up with the next sync.
/// </summary>
public enum SyncBehaviour {
	None = 0,
	NoSync = None,
	AutoSync,
	MannualSync
}
