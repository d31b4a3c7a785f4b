/// <summary>
/// Interstitial ad network. AdsManager cycles the value between 1 and 2.
/// </summary>
public enum InterstitialAdPlatform {
	Admob = 1,
	Chartboost = 2
}
