/*
 * Shows the death screen. When the pet is dying, it sets a title and tip from the cause of death.
 * When the pet is dead, it shows the panel, and when the pet is revived, it hides it. While the
 * panel is shown, a slideshow cycles through the album images, and the new-game and revive buttons
 * are kept in line with the pet-buy timers, test tube count, rewarded video and revive price. A
 * revive can come free (tutorials not finished), from paying coins after a confirm box, or from
 * watching a rewarded ad; each path ends in DoRevive.
 */
using UnityEngine;
using System;
using System.Collections;



public class UIDiagnosis: UIBase {

	#region VARIABLES
	//=============================================================
	// Constant Variables
	//=============================================================

	private const float SLIDE_SHOW_INTERVAL	= .5f;
	
	//=============================================================
	// Serialized Variables
	//=============================================================

	[SerializeField]
	private GameObject 		_panelGO;

	[SerializeField]
	private UILabel 		_diagnosisTitle;
	
	[SerializeField]
	private UILabel 		_diagnosisLabel;
	
	[SerializeField]
	private UITexture 		_imageSprite;
	
	[SerializeField]
	private GameObject 		_restartButtonGO;

	[SerializeField]
	private UILabel 		_reviveLabel;

	[SerializeField]
	private Animation 		_newBrianAnim;

	[SerializeField]
	private UILabel 		_newGameLabel;
	
	[SerializeField]
	private UILabel 		_remainingPetCountLabel;

	[SerializeField]
	private GameObject 		_revivePanelGO;

	[SerializeField]
	private UISprite 		_videoReviveSprite;

	[SerializeField]
	private UILabel 		_videoReviveLabel;

	[SerializeField]
	private UISprite 		_payReviveSprite;

	[SerializeField]
	private UILabel 		_payReviveLabel;


	//=============================================================
	// Private Variables
	//=============================================================

	private bool 			_newBrianPressed;

	#endregion

	//=============================================================
	// SINGLETON 
	//=============================================================
	
	private static UIDiagnosis _instance;
	
	/// <summary>
	/// Lazily found with FindObjectOfType and cached; stays null if no UIDiagnosis exists in the
	/// scene.
	/// </summary>
	public static UIDiagnosis instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIDiagnosis>();
			}
			return _instance;
		}
	}
	//=============================================================
	// MONOBEHAVIOUR CALLBACK FUNCTION
	//=============================================================

	void OnEnable() {
		// Dying fires before dead, so the diagnosis text is already filled in when Show runs.
		StateManager.OnDyingState		+= SetDiagnosis;
		StateManager.OnDeadState 		+= Show;
		StateManager.OnReviveState		+= Hide;
		BuyPetManager.OnUpdateAllowableBuyPetCount += UpdateTestTubeCount;
		BuyPetManager.OnTimeRemainingUpdate += UpdateTimeRemaining;
		TimeManager.every10SecondUpdate += UpdateRewardVideo;
	}

	void SetDiagnosis() {

		// These defaults stay for any cause of death the switch doesn't list.
		string diagnosisTitle 	= "Unknown"; 
		string diagnosisLabel 	= "Unknown. Perhaps your pet died from a unknown disease!";

        switch (MyPet.ai.causeOfDeath) {

        case DiagnosisType.NoEnergy:
        	diagnosisTitle = "No Energy!";
            diagnosisLabel = "Make sure you always pay your electric bills to sustain your pet's need.";
            break;

        case DiagnosisType.Starvation:
			diagnosisTitle = "Starvation";
			diagnosisLabel = "You need to feed your pet when it's hungry.";
            break;

        case DiagnosisType.Boredom:
        	diagnosisTitle = "Boredom";
         	diagnosisLabel = "Keep your pet entertained by poking it.";
            break;

        case DiagnosisType.Filthy:
        	diagnosisTitle = "Filthy";
            diagnosisLabel = "Cleanliness is next to godliness. Shower your pet when it's filthy.";
            break;

        case DiagnosisType.Insomnia:
        	diagnosisTitle = "Insomnia";
           	diagnosisLabel = "Turn off the lights when your pet is sleepy.";
            break;

        case DiagnosisType.SleepDeprivation:
        	diagnosisTitle = "Sleep Deprivation";
        	diagnosisLabel = "Brian is very sensitive to light when he is asleep.";
            break;

        case DiagnosisType.Hypersomnia:
        	diagnosisTitle = "Hypersomnia";
            diagnosisLabel = "Turn on the lights when your pet wakes up.";
            break;

        case DiagnosisType.Nyctophobia:
        	diagnosisTitle = "Nyctophobia";
           	diagnosisLabel = "Don't turn off the lights when your pet is wide awake.";
            break;

        case DiagnosisType.Overpoke:
            diagnosisTitle = "Head Trauma";
            diagnosisLabel = "Your pet is very sensitive so don't poke it too fast.";
            break;

        case DiagnosisType.Bloated:
        	diagnosisTitle = "Bloated";
            diagnosisLabel = "Don't feed your pet when it's not hungry.";
            break;

        case DiagnosisType.ImbalanceDiet:
        	diagnosisTitle = "Imbalance Diet";
            diagnosisLabel = "Alternate between VEGIES and JUNK food when feeding your pet.";
            break;

        case DiagnosisType.SoakedToDeath:
			diagnosisTitle = "Soaked to Death";
            diagnosisLabel = "Showering your pet for too long is bad for your pet.";
            break;

        case DiagnosisType.WallCollision:
            diagnosisTitle = "Sucker Punched!";
            diagnosisLabel = "Poke your pet to stop it from straying too far.";
            break;

        case DiagnosisType.Concussion:
            diagnosisTitle = "Concussion";
            diagnosisLabel = "Brian's brain is very vulnerable.";
            break;
       	    
        case DiagnosisType.VitaminDeficiency:
            diagnosisTitle = "Sickness";
            diagnosisLabel = "You need to inject medicine to Brian's body QUICKLY when he's sick.";
            break;

        case DiagnosisType.ExperimentalDrug:
            diagnosisTitle = "Experimental Drug";
            diagnosisLabel = "Experimental Syringe has a chance of killing Brian.";
            break;
        }

        _diagnosisTitle.text = diagnosisTitle;
        _diagnosisLabel.text = diagnosisLabel;
	}

	protected override void ToggleUI(bool shown = true) {

		// Hiding moves the panel 2000 units off-screen instead of disabling the object, so this
		// component stays enabled and keeps its event subscriptions, which are only removed in
		// OnDisable.
		this.transform.localPosition = (shown == true) ? Vector3.zero : new Vector3(2000.0f, -2000.0f, 0.0f);
		
		if (shown == true) {
			// Before all tutorials are done, restart is hidden and revive is labelled free;
			// ShowRevivePanel then revives straight away without the paid or video choice.
			if (TutorialManager.areAllTutorialsCompleted == false) {
				_restartButtonGO.SetActive(false);
				_reviveLabel.text = "Free Revive";
			} else {

				if (ShopManager.isUnlimited == true) {
					_newGameLabel.text = "Restart";
				}
				
				_restartButtonGO.SetActive(true);
				_reviveLabel.text = "Revive?";
			}


			UpdateTestTubeCount();
			
			// Stopping first keeps repeated shows from stacking slideshows. It also stops a
			// pending DoNewPetCoroutine, which is one reason _newBrianPressed is cleared below.
			StopAllCoroutines();
			StartCoroutine(StartSlideCoroutine());
		}

		// Cleared on every toggle so the new-game button works again, and the revive sub-panel
		// always starts closed.
		_newBrianPressed = false;
		_revivePanelGO.SetActive(false);
		_panelGO.SetActive(shown);
	}


	/// <summary>
	/// Loops until stopped, wrapping the index at the album count: with 3 items it shows 0, 1, 2,
	/// 0, 1… at SLIDE_SHOW_INTERVAL spacing.
	/// </summary>
	IEnumerator StartSlideCoroutine() {
        int slideCount = AlbumManager.albumItemCount;

        
        if (slideCount <= 0) {
        	yield return null;
        }

		int i = 0;
		while(true) {
			
			if (i >= slideCount) {
				i = 0;
			}


			_imageSprite.mainTexture = AlbumManager.GetAlbumItemImageByIndex(i);
			
			yield return new WaitForSeconds(SLIDE_SHOW_INTERVAL);
			
			i++;
		}
	}


	void ToggleRevivePanel(bool show = true) {

		if (show == true) {
			// Video availability and the coin price are refreshed each time the panel opens, since
			// both can change while the death screen is up.
			UpdateRewardVideo();
			_payReviveLabel.text = "" + MoneyManager.reviveCost;
		}

		_revivePanelGO.SetActive(show);
	}


	void UpdateRewardVideo() { UpdateRewardVideo(true); }

	void UpdateRewardVideo(bool show = true) {
		// The video option is offered only when uses remain and an ad is ready; otherwise it is
		// greyed and labelled not available.
		if (PetData.rewardVideoUsageCount > 0 && AdsManager.isRewardedVideoAvailable == true) {
			_videoReviveLabel.text = "Free Revive";
			_videoReviveSprite.color = Color.white;
		} else {
			_videoReviveLabel.text = "Not Available";
			_videoReviveSprite.color = Color.grey;
		}
	}


	void UpdateTimeRemaining(double secondsRemaining) {
		// At one second or less, or with unlimited pets, the button reads Restart; otherwise it
		// shows the countdown, e.g. 90 seconds passed through TimeManager.TimeSpanToString.
		if (secondsRemaining <= 1 || ShopManager.isUnlimited == true) {
			_newGameLabel.text = "Restart";
		} else {
			_newGameLabel.text = TimeManager.TimeSpanToString(TimeSpan.FromSeconds(secondsRemaining));
		}
	}


	void UpdateTestTubeCount() {
		// With unlimited pets or no allowable buys left, the count badge is hidden and the button
		// reads Restart; otherwise it shows e.g. "x3".
		if (ShopManager.isUnlimited == true || BuyPetManager.allowableBuyPetCount <= 0) {
			_remainingPetCountLabel.gameObject.SetActive(false);
            _newGameLabel.text = "Restart";
		} else {
			_remainingPetCountLabel.gameObject.SetActive(true);
			_remainingPetCountLabel.text = "x" + BuyPetManager.allowableBuyPetCount;
		}
	}
	#region PUBLIC FUNCTIONAOLITIY
	public void NewGame() {
		// Debounce: further presses are ignored until DoNewPetCoroutine clears the flag a second
		// later.
		if (_newBrianPressed == true) {
			return;
		}

		_newBrianPressed = true;
		StartCoroutine(DoNewPetCoroutine());
	}


	IEnumerator DoNewPetCoroutine() {
		// The animation plays only when a buy is allowed, but ConsumeBuyPet is still called after
		// the wait either way.
		if (BuyPetManager.allowBuyPet == true) {
			_newBrianAnim.Play();
		}

		// The one-second wait uses scaled time and gives the animation time to play before the buy
		// is consumed.
		yield return new WaitForSeconds(1.0f);

		_newBrianPressed = false;
		BuyPetManager.ConsumeBuyPet();
	}


	public void ShareButtonPressed() {
		ShareManager.Show();
	}


	public void ShowRevivePanel() {

		if (TutorialManager.areAllTutorialsCompleted == true) {
			ToggleRevivePanel(true);
		} else {
			DoRevive();
		}
	}


	public void HideRevivePanel() {
		ToggleRevivePanel(false);
	}


	public void ReviveWithPoop() {
		Cost cost = new Cost(CurrencyType.Coin, MoneyManager.reviveCost);
		UIMessageBox.ConfirmPurchaseMessageBox("Revive your pet", cost, ConfirmReviveWithPoop);
	}


	void ConfirmReviveWithPoop() {
		// The cost is rebuilt from the current reviveCost at confirm time and checked before
		// spending, so a short balance shows the not-enough-money box and nothing is spent.
		Cost cost = new Cost(CurrencyType.Coin, MoneyManager.reviveCost);
        if (MoneyManager.CheckCost(cost) == false) {
            UIMessageBox.NotEnoughMoneyMessageBox(cost);
            return;
        }

        MoneyManager.SpendCurrency(cost);
		DoRevive();
	}


	public void WatchVideoToRevive() {

		// Same availability test as UpdateRewardVideo, so pressing a greyed button does nothing.
		if (PetData.rewardVideoUsageCount <= 0 || AdsManager.isRewardedVideoAvailable == false) {
			return;
		}

		// A use is consumed before the ad is shown; DoRevive is handed to the ad manager as its
		// callback.
		PetData.ConsumeRewardVideo();
		AdsManager.ShowRewardedVideoAd(DoRevive);
	}

	void DoRevive() {
		// Setting the Revive state also raises OnReviveState, which is subscribed to Hide;
		// Toggle(false) hides the panel directly as well.
		StateManager.Set(State.Revive, true);
		Toggle(false);
	}
	#endregion

	void OnDisable() {
		// Mirrors OnEnable so a disabled panel no longer reacts to state or timer events.
		StateManager.OnDyingState		-= SetDiagnosis;
		StateManager.OnDeadState 		-= Show;
		StateManager.OnReviveState		-= Hide;
		BuyPetManager.OnUpdateAllowableBuyPetCount -= UpdateTestTubeCount;
		BuyPetManager.OnTimeRemainingUpdate -= UpdateTimeRemaining;
		TimeManager.every10SecondUpdate -= UpdateRewardVideo;
	}
}
