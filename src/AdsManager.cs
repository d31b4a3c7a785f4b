#region Using Statements
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Prime31;
using UnityEngine.Advertisements;
#endregion

/// <summary>
/// Static entry point for all ads. Awake stores the scene instance in _instance, and most static
/// members read it without a null check, so one AdsManager must be awake before they are called.
/// </summary>
public class AdsManager : MonoBehaviour
{
	private const string GAMESAVE_REMOVED_AD = "removedAd";
	
	private const string STORE_STUDIO_URL = "https://play.google.com/store/apps/developer?id=Example+Games";

	#region Exposed Params	
	[SerializeField]
	private bool _isEnabled = true;
	[SerializeField]
	private bool _isBannerAdEnabled;
	[SerializeField]
	private bool _isInterstitialAdEnabled = true;
	[SerializeField]
	private float interstitialAdDelay = 1.0f;
	[SerializeField]
	private int interstitialAdDurationGap = 45;
	[SerializeField]
	private bool _isVideoAdEnabled = true;	

	[SerializeField] private string unityAdZoneId = "rewardedVideo";
	[SerializeField] private string admobBannerAdIdIOS = "YOUR_ADMOB_BANNER_AD_ID_IOS";
	[SerializeField] private string admobInterstitialAdIdIOS = "YOUR_ADMOB_INTERSTITIAL_AD_ID_IOS";
	[SerializeField] private string chartboostAppIdIOS = "YOUR_CHARTBOOST_APP_ID_IOS";
	[SerializeField] private string chartboostAppSignatureIOS = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS";
	[SerializeField] private string unityAdsIdIOS = "YOUR_UNITY_ADS_ID_IOS";

	[SerializeField] private string admobBannerAdIdAndroid = "YOUR_ADMOB_BANNER_AD_ID_ANDROID";
	[SerializeField] private string admobInterstitialAdIdAndroid = "YOUR_ADMOB_INTERSTITIAL_AD_ID_ANDROID";
	[SerializeField] private string chartboostAppIdAndroid = "YOUR_CHARTBOOST_APP_ID_ANDROID";
	[SerializeField] private string chartboostAppSignatureAndroid = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";
	[SerializeField] private string unityAdsIdAndroid = "YOUR_UNITY_ADS_ID_ANDROID";
	#endregion
	
	#region Variables
	public static bool removedAd { get; private set; }
	
	public static event UnityAction removedAdEvent;

	private static AdsManager _instance;
	private static bool _isBannerAdShown;
	private static float _lastInterstitialAdShownTime;
	public static bool isFirstInterstitialAdShown { get; private set; }
	public static bool isInterstitialAdOn { get; private set; }
	private static VideoAdPlatform _curVideoAdPlatform = VideoAdPlatform.Chartboost;
	private static InterstitialAdPlatform _curInterstitialAdPlatform = InterstitialAdPlatform.Admob;	
	private static bool _isRewardedVideoComplete;
	private static State _prevState;
	private static UnityAction onCompleteRewardedVideoAction;
	private static UnityAction onCancelRewardedVideoAction;

	[SerializeField]
	private bool _debugMode;
	[SerializeField]
	private bool _unityAdTestMode;
	#endregion
	
	#region Property
	/// <summary>
	/// Master gate for every ad type. Once the player has bought ad removal, no banner,
	/// interstitial or video ad passes this check.
	/// </summary>
	private bool _canShowAd
	{
		get { return _isEnabled && !removedAd; }
	}
	
	private bool _canShowBannerAd
	{
		get { return _canShowAd && _isBannerAdEnabled; }
	}
	
	private bool _canShowInterstitialAd
	{
		get { return _canShowAd && _isInterstitialAdEnabled; }
	}
	
	private bool _canShowVideoAd
	{
		get { return _canShowAd &&  _isVideoAdEnabled; }
	}
	#endregion

	#region Monobehavior Callback
	private void Awake()
	{
		_instance = this;
		
		// The saved purchase flag is read only when banner or interstitial ads are enabled. With
		// both off, removedAd stays false.
		if (_isBannerAdEnabled || _isInterstitialAdEnabled)
		{
			removedAd = GameSaveManager.GetBool(GAMESAVE_REMOVED_AD, false, true);
		}
		else
		{
			removedAd = false;
		}

		// Chartboost is initialised only when ads have not been removed, but the event handlers
		// below are attached either way.
		if (!removedAd)
		{
			Chartboost.init(chartboostAppIdAndroid, chartboostAppSignatureAndroid, 
			                			chartboostAppIdIOS, chartboostAppSignatureIOS, true);
		}
		
		Chartboost.didFinishInterstitialEvent += OnChartboostInterstitialCompleted;
		Chartboost.didFailToLoadRewardedVideoEvent += OnChartboostRewardedVideoFailed;
		Chartboost.didFinishRewardedVideoEvent += OnCharboostRewardedVideoFinished;
		Chartboost.didCompleteRewardedVideoEvent +=	OnChartboostVideoAdsCompleted;
	}

	private void Start()
	{
		// Both the success and the failure callback end in CacheAds. On failure, the default
		// static platforms are kept.
		ServerManager.Get("ads/ratios", OnGetAdsRatioComplete, OnGetAdsRatioFail);
	}

	private void OnGetAdsRatioComplete(Hashtable[] htArray)
	{
		// Defaults for any network the server omits. A missing entry keeps its weight here.
		int admobWeight = 90;
		int chartboostWeight = 9;
		int unityAdWeight = 1;
		foreach (Hashtable ht in htArray)
		{
			if (ht.ContainsKey("name") && ht.ContainsKey("ratio"))
			{
				switch (string.Empty + ht["name"])
				{
					case "admob":
						admobWeight = DatabaseHelper.GetInt(string.Empty + ht["ratio"]);
						break;
					case "chartboost":
						chartboostWeight = DatabaseHelper.GetInt(string.Empty + ht["ratio"]);
						break;
					case "unityads":
						unityAdWeight = DatabaseHelper.GetInt(string.Empty + ht["ratio"]);
						break;
				}
			}
		}
		
		// Only the Unity Ads and Chartboost weights decide video; AdMob plays no part. With 1 and
		// 9 the rate is 1/10 = 0.1, so Unity Ads is picked about one time in ten. If both are 0,
		// the rate is NaN, the comparison is false and Chartboost is picked.
		float videoAdConversionRate = 1.0f * unityAdWeight / (unityAdWeight + chartboostWeight);
		_curVideoAdPlatform = UnityEngine.Random.value <= videoAdConversionRate? VideoAdPlatform.UnityAd : VideoAdPlatform.Chartboost;
		
		// With 9 and 90 the rate is 9/99 ≈ 0.09, so Chartboost gets roughly 9% of interstitials.
		float interstitialAdConversionRate = 1.0f * chartboostWeight / (chartboostWeight + admobWeight);
		_curInterstitialAdPlatform = UnityEngine.Random.value <= interstitialAdConversionRate ?
			InterstitialAdPlatform.Chartboost : InterstitialAdPlatform.Admob;
		
		if (_debugMode)
		{
			Debug.Log(string.Format("AdsManager:OnGetAdsRatioComplete - " +
				"_curVideoAdPlatform={0}, _curInterstitialAdPlatform={1}", _curVideoAdPlatform, _curInterstitialAdPlatform));
		}

		CacheAds();
	}

	private void OnGetAdsRatioFail(string s)
	{
		Debug.LogError("AdsManager:OnGetAdsRatioFailed - " + s);
		
		CacheAds();
	}

	private void CacheAds()
	{
		InitRewardedVideoAds();
		
		// More-apps content is cached whatever the ad flags are, so ShowMoreGames can use it after
		// ad removal.
		Chartboost.cacheMoreApps("None");

		if (_canShowInterstitialAd)
		{
			RequestInterstitialAd();
		}
	}
	#endregion

	#region Rewarded Video Ads
	private static void InitRewardedVideoAds()
	{
		if (!_instance._canShowVideoAd)
		{
			return;
		}

		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:InitRewardedVideoAds - _curVideoAdPlatform={0}", _curVideoAdPlatform));
		}

		switch (_curVideoAdPlatform)
		{
			case VideoAdPlatform.Chartboost:
				Chartboost.cacheRewardedVideo("None");
				break;

			case VideoAdPlatform.UnityAd:
				if (Advertisement.isSupported)
				{
#if UNITY_IOS
					Advertisement.Initialize(_instance.unityAdsIdIOS, _instance._unityAdTestMode);
#else
					Advertisement.Initialize(_instance.unityAdsIdAndroid, _instance._unityAdTestMode);
#endif
				}
				else
				{
					Debug.LogWarning("AdsManager:InitRewardedVideoAds - UnityAd is not supported");
				}
				break;
		}
	}

	private static void SwitchVideoAdPlatform()
	{
		// Cycles the enum index between 1 and 2 by wrapping at 3. A third platform would need this
		// bound raised.
		var enumIndex = (int)_curVideoAdPlatform + 1;
		if (enumIndex >= 3)
		{
			enumIndex = 1;
		}

		_curVideoAdPlatform = (VideoAdPlatform)enumIndex;
		InitRewardedVideoAds();
	}

	public static bool isRewardedVideoAvailable
	{
		get
		{
			if (_instance == null)
			{
				return false;
			}

			if (_instance._debugMode)
			{
				Debug.Log(string.Format("AdsManager:isRewardedVideoAvailable - Advertisement.IsReady={0}. Chartboost.hasCachedRewardedVideo={1}", 
					Advertisement.IsReady(_instance.unityAdZoneId), Chartboost.hasCachedRewardedVideo("None")));
			}

			// Reports true when either network has a video ready, not only the current platform.
			return  _instance._canShowVideoAd && (Advertisement.IsReady(_instance.unityAdZoneId) || Chartboost.hasCachedRewardedVideo("None"));
		}
	}
	
	public static void ShowRewardedVideoAd(UnityAction onComplete, UnityAction onCancel = null)
	{
		if (!_instance._canShowVideoAd)
		{
			return;
		}
		
		// Callbacks are kept in static fields. A second call before the first video ends replaces
		// them.
		onCompleteRewardedVideoAction = onComplete;
		onCancelRewardedVideoAction = onCancel;
		_isRewardedVideoComplete = false;

		var isUnityAdReady = Advertisement.IsReady(_instance.unityAdZoneId);
		var isChartboostReady = Chartboost.hasCachedRewardedVideo("None");
		// If no network is ready, the cancel callback runs at once instead of a video.
		if (!isUnityAdReady && !isChartboostReady)
		{
			Debug.Log("AdsManager:ShowRewardVideoAd - None of video ads platform is available, cancel show video ad.");
			DoVideoCancelled();
			return;
		}

		var curVideoAdPlatformNotReady = false;
		switch (_curVideoAdPlatform)
		{
			case VideoAdPlatform.UnityAd:
				
				if (!isUnityAdReady)
				{
					curVideoAdPlatformNotReady = true;
				}
				else
				{
					var options = new ShowOptions
					{
						resultCallback = _instance.OnUnityAdsRewardedVideoFinished
					};

					Advertisement.Show(_instance.unityAdZoneId, options);

					if (_instance._debugMode)
					{
						Debug.Log("AdsManager:ShowRewardVideoAd - shown Unity reward video");
					}
				}
				break;

			case VideoAdPlatform.Chartboost:
			
				if (!isChartboostReady)
				{
					curVideoAdPlatformNotReady = true;
				}
				else
				{
					Chartboost.showRewardedVideo("None");
					
					if (_instance._debugMode)
					{
						Debug.Log("AdsManager:ShowRewardVideoAd - shown Chartboost reward video");
					}
				}
				
				break;
		}

		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:ShowRewardVideoAd - curVideoAdPlatformNotReady={0}", curVideoAdPlatformNotReady));
		}
		
		// If only the other network is ready, the platform is switched for the next attempt and
		// this request is cancelled. The caller must ask again.
		if (curVideoAdPlatformNotReady)
		{	
			SwitchVideoAdPlatform();
			DoVideoCancelled();
		}
		else
		{
			// The state is saved before entering VideoAd so that reward or cancel can return to
			// it.
			_prevState = StateManager.currentState;
			StateManager.Set(State.VideoAd);
		}
	}
	
	private void OnUnityAdsRewardedVideoFinished(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				if (_debugMode)
				{
					Debug.Log("AdsManager:OnUnityAdsRewardedVideoFinished - Video completed!");
				}

				DoVideoReward();
				break;

			case ShowResult.Skipped:
				if (_debugMode)
				{
					Debug.Log("AdsManager:OnUnityAdsRewardedVideoFinished - Video is skipped!");
				}
			
				DoVideoCancelled();
				break;

			case ShowResult.Failed:
				if (_debugMode)
				{
					Debug.Log("AdsManager:OnUnityAdsRewardedVideoFinished - Video failed to load!");
				}
			
				DoVideoCancelled();
				break;
		}
	}

	private static void OnChartboostRewardedVideoFailed(string location, string error)
	{
		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:OnChartboostRewardedVideoFailed({0},{1})", location, error));
		}
		
		DoVideoCancelled();
	}
	
	private static void OnCharboostRewardedVideoFinished(string location, string reason)
	{
		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:OnCharBoostRewardedVideoFinished({0},{1})", location, reason));
		}
		
		// The completion event sets this flag, so a finish event that comes after a reward does
		// not also trigger a cancel.
		if (_isRewardedVideoComplete)
		{
			return;
		}
		
		Debug.Log("AdsManager:OnCharBoostRewardedVideoFinished - Something wrong with the reward video, canceling it instead.");
		DoVideoCancelled();
	}
	
	private static void OnChartboostVideoAdsCompleted(int amount)
	{
		if (_instance._debugMode)
		{
			Debug.Log("AdsManager:ChartBoostReward - Video completed!");
		}
		
		_isRewardedVideoComplete = true;
		DoVideoReward();

	}
	
	/// <summary>
	/// The previous state is restored before the callback, so the callback runs outside the VideoAd
	/// state.
	/// </summary>
	private static void DoVideoReward()
	{
		StateManager.Set(_prevState);
		if (onCompleteRewardedVideoAction != null)
		{
			onCompleteRewardedVideoAction();
		}
	}

	private static void DoVideoCancelled()
	{
		// Only a shown video left the state for VideoAd; a cancel before that stays where it is.
		if (StateManager.Compare(State.VideoAd))
		{
			StateManager.Set(_prevState);
		}
		if (onCancelRewardedVideoAction != null)
		{
			onCancelRewardedVideoAction();
		}
	}
	#endregion

	#region Banner Ads
	public static void ToggleBannerAd(bool isShown = true)
	{
	}
	#endregion

	#region Interstitial Ads
	private static void SwitchInterstitialAdPlatform()
	{
		var enumIndex = (int)_curInterstitialAdPlatform + 1;
		if (enumIndex >= 3)
		{
			enumIndex = 1;
		}

		_curInterstitialAdPlatform = (InterstitialAdPlatform)enumIndex;
		RequestInterstitialAd();
	}

	private static void RequestInterstitialAd()
	{
		if (!_instance._canShowInterstitialAd)
		{
			return;
		}

		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:RequestInterstitialAd - _curInterstitialAdPlatform={0}", _curInterstitialAdPlatform));
		}
		
		switch (_curInterstitialAdPlatform)
		{
		case InterstitialAdPlatform.Admob:
			
			break;

		case InterstitialAdPlatform.Chartboost:
	
			Chartboost.cacheInterstitial("None");

			break;
		}
	}
	
	public static void ShowInterstitialAd()
	{
		if (!_instance._canShowInterstitialAd)
		{
			return;
		}
		
		// Zero means no interstitial has been shown yet. The timestamp is updated before the
		// readiness checks below, so even an attempt that shows nothing starts the gap. With a gap
		// of 45 and a show at t=100, calls before t=145 are ignored.
		if (_lastInterstitialAdShownTime != 0f && Time.time - _lastInterstitialAdShownTime < _instance.interstitialAdDurationGap)
		{
			return;
		}
		_lastInterstitialAdShownTime = Time.time;

		if (_instance._debugMode)
		{
			Debug.Log("AdsManager:ShowInterstitialAd()");
		}

		var isAdmobReady = false;
		var isChartboostReady = Chartboost.hasCachedInterstitial("None");

		if (!isAdmobReady && !isChartboostReady)
		{
			Debug.LogWarning("AdsManager:ShowInterstitialAd - Interstitial platforms not ready.");
			
			return;
		}

		var curInterstitialAdPlatformNotReady = false;

		switch (_curInterstitialAdPlatform)
		{
		case InterstitialAdPlatform.Admob:

			if (!isAdmobReady)
			{
				return;
			}
			break;
			
		case InterstitialAdPlatform.Chartboost:
		
			if (!isChartboostReady)
			{
				curInterstitialAdPlatformNotReady = true;
			}
			break;
		}

		if (curInterstitialAdPlatformNotReady)
		{
			Debug.Log(string.Format("AdsManager:ShowInterstitialAd - Current ad platform {0} not ready, switch now"));
			SwitchInterstitialAdPlatform();
		}
		else
		{
			// Both flags are set before the delay, so during interstitialAdDelay an ad already
			// counts as on.
			isInterstitialAdOn = true;
			isFirstInterstitialAdShown = true;
			_instance.StartCoroutine(_instance.ShowInterstitialAdCoroutine ());
		}
	}

	private IEnumerator ShowInterstitialAdCoroutine ()
	{		
		yield return new WaitForSeconds (interstitialAdDelay);

		switch (_curInterstitialAdPlatform)
		{
			case InterstitialAdPlatform.Admob:

				RequestInterstitialAd();
				
				break;
				
			case InterstitialAdPlatform.Chartboost:
				
				Chartboost.showInterstitial("None");
				break;
		}

		if (_debugMode)
		{
			Debug.Log("AdsManager:ShowInterstitialAdCoroutine - Interstitial Ad should be showing now!");
		}
	}
	
	private static void OnChartboostInterstitialCompleted(string location, string reason)
	{
		if (_instance._debugMode)
		{
			Debug.Log(string.Format("AdsManager:OnFinishInterstitial({0},{1})", location, reason));
		}

		// This flag is cleared only by this Chartboost callback.
		isInterstitialAdOn = false;
	}
	#endregion

	#region More Games

	public static void ShowMoreGames()
	{
		// Without cached Chartboost content, this falls back to opening the store page.
		if (Chartboost.hasCachedMoreApps("None"))
		{
			Chartboost.showMoreApps("None");
		}
		else
		{
			Application.OpenURL(STORE_STUDIO_URL);
		}
	}

	#endregion

	#region Remove Ads

	public static void RemoveAds()
	{
		if (_instance._debugMode)
		{
			Debug.Log("AdsManager:RemoveAds()");
		}
		
		ToggleBannerAd(false);
		
		// The flag changes in memory at once, so every later ad request fails the _canShowAd
		// check. It is also saved under GAMESAVE_REMOVED_AD.
		removedAd = true;
		GameSaveManager.SetBool(GAMESAVE_REMOVED_AD, true, true, SyncBehaviour.MannualSync);
	}
	#endregion
}
