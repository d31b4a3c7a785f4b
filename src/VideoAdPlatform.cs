/// <summary>
/// Rewarded-video ad network. AdsManager cycles the value between 1 and 2.
/// </summary>
public enum VideoAdPlatform {
	Chartboost = 1,
	UnityAd = 2
}
