using UnityEngine;

/// <summary>
/// Screen shape, read once while loading.
/// </summary>
public static class ScreenHelper {

	/// <summary>
	/// Width over height, e.g. 0.5625 for a 720x1280 portrait phone and 0.75 for a 4:3 tablet.
	/// </summary>
	public static float ratio {
		get;
		private set;
	}

	public static void Init() {

		ratio = (float)Screen.width / Screen.height;

	}

}
