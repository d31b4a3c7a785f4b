/*
 * Runs the game-over score panel. It shows on the GameEnd state and hides on Revive. Show fills in
 * the pet number, score, high score and revive cost, and ToggleUI sets the mask, the video-revive
 * button and the test tube fill. A pet-buy countdown relabels the new-pet button as either "New
 * Brian" or an HH:MM:SS wait.
 */
using UnityEngine;
using System;

public class UIEndingPanel: UIBase {

	#region VARIABLES
	//=============================================================
	// Serialized Variables
	//=============================================================
	[SerializeField]
	private GameObject 		_scorePanelGO;

	[SerializeField]
	private UILabel 		_petNumberLabel;
	
	[SerializeField]
	private UILabel 		_scoreLabel;
	
	[SerializeField]
	private UILabel 		_highscoreLabel;
	
	[SerializeField]
	private UILabel _reviveCostLabel;
	
	[SerializeField]
	private UILabel 		_videoRewardLabel;
	
	public GameObject 		maskGO;
	
	[SerializeField]
	private UILabel 		_newPetLabel;
	
	[SerializeField]
	private UILabel 		_testTubeCountLabel;

	[SerializeField]
	private UISprite 		_videoRewardSprite;

	[SerializeField]
	private UISprite 		_testTubeFillSprite;


	/// <summary>
	/// Cached in Awake from the count label, so that label must be assigned in the Inspector.
	/// </summary>
	private GameObject 		_testTubeCountGO;
				
	#endregion

	//=============================================================
	// SINGLETON 
	//=============================================================

	private static UIEndingPanel _instance;

	public static UIEndingPanel instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<UIEndingPanel>();
			}
			return _instance;
		}
	}

	void Awake() {
		_testTubeCountGO = _testTubeCountLabel.gameObject;
	}


	void OnEnable() {
		StateManager.OnGameEndState += Show;
		StateManager.OnReviveState 	+= Hide;
		BuyPetManager.OnTimeRemainingUpdate += UpdateTimeRemaining;
	}


	public override void Show() {
		// The base Show runs first, then the labels are filled from the managers.
		base.Show();
		
		UpdateScorePanel();
	}
	
	void UpdateScorePanel() {
		_petNumberLabel.text = "" + PetData.petNumber;
		_scoreLabel.text = "" + ScoreManager.currentScore;
		_highscoreLabel.text = "" + ScoreManager.highScore;
		_reviveCostLabel.text = "" + MoneyManager.reviveCost;
	    
        // With unlimited pets the count is hidden and the tube shows full.
        if (ShopManager.isUnlimited == true) {
            _testTubeCountGO.SetActive(false);
            _testTubeFillSprite.fillAmount = 1;
        }	
    }

	public void ShowEndingPanel() {
		// Does nothing unless the state is GameEnd, so the button can't reopen the panel at other
		// times.
		if(StateManager.Compare(State.GameEnd) == false)
		{
			return;
		}


		Show();
	}
	
	public void HideEndingPanel() {
		Hide();
	}

	protected override void ToggleUI(bool shown = true) {

		// Without the score panel reference, the toggle is skipped entirely, including the mask.
		if(_scorePanelGO == null)
		{
			Debug.Log("UIEndingPanel :: scorePanelGO was not referenced!");
			return;
		}
		
		if(shown == true)
		{
			maskGO.SetActive(true);

			// The video button here depends only on remaining uses, not on whether an ad is ready.
			if(PetData.rewardVideoUsageCount > 0)
			{
				_videoRewardLabel.text = "Revive \nfor Free";
				_videoRewardSprite.color = Color.white;
			} else {
				_videoRewardLabel.text = "Not \nAvailable";
				_videoRewardSprite.color = Color.grey;
			}


		} else {
			maskGO.SetActive(false);
		}

		// Runs on both show and hide, so the test tube reflects the current count either way.
		UpdateTestTubeCount();

	    _scorePanelGO.SetActive(shown);
	}


	void UpdateTestTubeCount() {

		float fillAmount = 0;

        if (ShopManager.isUnlimited == true) {
            fillAmount = 1;
            _testTubeCountGO.SetActive(false);
        } else {
            // calculate test tube count out of 5
			fillAmount = Mathf.Clamp(((float) BuyPetManager.allowableBuyPetCount) / 5, 0, 5);
            _testTubeCountGO.SetActive(true);
            _testTubeCountLabel.text = "x" +BuyPetManager.allowableBuyPetCount;
       	}
        _testTubeFillSprite.fillAmount = fillAmount;
    }

	void UpdateTimeRemaining(double secondsRemaining) {

		if (BuyPetManager.allowableBuyPetCount > 0) {
			_newPetLabel.text = "New Brian";
		} else {
			// The whole seconds are formatted as hours:minutes:seconds, e.g. 3725 becomes
			// 01:02:05.
			TimeSpan timeSpan = new TimeSpan(0, 0,(int) secondsRemaining);
			_newPetLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	void OnDisable() {
		StateManager.OnGameEndState -= Show;
		StateManager.OnReviveState 	-= Hide;
		BuyPetManager.OnTimeRemainingUpdate -= UpdateTimeRemaining;
	}
}
