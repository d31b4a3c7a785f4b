/*
 * Drives the top HUD: an energy bar, distance and furthest-distance labels, an altitude label, a
 * reward indicator and an info button. While enabled it subscribes handlers to static events on
 * EnergyManager, ScoreManager, PetMovement, TutorialManager and InfoPopUp, and OnDisable removes
 * the same handlers. OnEnable also sets the starting state of the info button and reward
 * indicator, and Update re-checks the info button every frame. Awake fetches the energy bar's
 * Animation, which the energy handlers and HideHidableMenu rely on.
 */
using UnityEngine;

/// <summary>
/// Handles Display on screen.
/// </summary>
public class UITop : UIBase
{
	static readonly Vector3 SHOW_TOP_RIGHT_POS = Vector3.zero;
	static readonly Vector3 HIDE_TOP_RIGHT_POS = new Vector3(0, 145, 0);
	const float HIDEABLE_MENU_HIDE_TIME = 5f;

#pragma warning disable 649
	[SerializeField] UISprite _energyBar;
    [SerializeField] GameObject _barGO;
    [SerializeField] GameObject _newIndicatorGO;

	[Space]
	[SerializeField] UILabel _distanceLabel;
	[SerializeField] UILabel _furthestDistanceLabel;
	[SerializeField] UILabel _altitudeLabel;
	[SerializeField] Transform _distanceTf;
	
	[Space]
	[SerializeField] Transform _coinsTf;

    [Space]
    [SerializeField] GameObject _infoButtonGO;

	[Space]	
	[SerializeField] GameObject _rewardIndicatorGO;
	[SerializeField] UILabel _rewardDistanceLabel;
	[SerializeField] UILabel _rewardTypeLabel;
	
#pragma warning restore 649

    Animation _energyBarAnim;

	/// <summary>
	/// Static, so every UITop shares it, and Awake resets it to false; while it is false a mouse
	/// release in Update does nothing.
	/// </summary>
	static bool _isEnergyBarOn = false;
    
	static UITop _instance;

	GameObject _altitudeGO;

	/// <summary>
	/// Lazily found with FindObjectOfType and cached; if no UITop exists it stays null and the
	/// search runs again on the next access.
	/// </summary>
	public static UITop instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType<UITop>();

			return _instance;
		}
	}

	void Awake()
	{
        // _barGO must carry an Animation component.
        _energyBarAnim = _barGO.GetComponent<Animation>();
	    
		_isEnergyBarOn = false;
	}

	void OnEnable()
	{
		EnergyManager.OnEnergyBarUpdate       += UpdateEnergyBar;
		ScoreManager.updateDistanceEvent      += UpdateDistanceLabel; 
		ScoreManager.updateAltitudeEvent      += UpdateAltitudeLabel; 
		ScoreManager.onDistanceUpdateEvent    += UpdateRewardDistance; 
		ScoreManager.onToggleDistanceIndicatorEvent     += ToggleRewardIndicator; 
		ScoreManager.onRewardEvent            += UpdateRewardLabel;
		PetMovement.onMoveEvent               += ToggleDistanceIndicator; 
		TutorialManager.onTutorialCompleteEvent += CheckEnableButtons;
        InfoPopUp.onPopUpEvent                  += ToggleInfoButton;

        // CheckEnableButtons ignores its argument, so None only satisfies the handler signature.
        CheckEnableButtons (TutorialType.None);
        ToggleInfoButton(TutorialManager.areAllTutorialsCompleted);
		ToggleRewardIndicator (false);
	}

	void UpdateEnergyBar(float percent)
	{
		// Clamps into the fill range 0 to 1, e.g. 1.3 becomes 1 and -0.2 becomes 0.
		if (percent > 1)
			percent = 1;
		else if (percent < 0)
			percent = 0;

		instance._energyBar.fillAmount = percent;

        if (EnergyManager.lowEnergy)
        {
            // isPlaying is true while any clip plays, so LowEnergy starts only once the current
            // clip has stopped, and repeated low-energy updates don't restart it.
            if (!instance._energyBarAnim.isPlaying)
            {
                instance._energyBarAnim.Play("LowEnergy");
            }
        }
        else
        {
            // Any update while energy is not low switches the bar back to EnergyIdle, replacing
            // LowEnergy.
            instance._energyBarAnim.Play("EnergyIdle");
        }
	}

	void CheckEnableButtons(TutorialType tType)
	{
		ToggleInfoButton(TutorialManager.areAllTutorialsCompleted);
	}

	void ToggleDistanceIndicator(bool show = true)
	{
		// Shown puts the distance block at local y 0 and hidden moves it to y 138; hiding also
		// hides the reward indicator so it doesn't stay up on its own.
		_distanceTf.localPosition = new Vector3 (0,show ? 0 : 138,0);
		
		if(!show)
			ToggleRewardIndicator(false);
	}

	void UpdateDistanceLabel()
	{
		if(_distanceLabel == null)
			return;

		// Format "0.##" keeps at most two decimals and drops trailing zeros: 12.5 shows "12.5m",
		// 12.346 shows "12.35m", 12 shows "12m".
		_distanceLabel.text = string.Format("{0}m", MyPet.distance.ToString("0.##"));
		_furthestDistanceLabel.text = string.Format("{0}m", ScoreManager.furthestDistanceTravelled.ToString("0.##"));			
	}

	void UpdateAltitudeLabel()
	{
		if(_altitudeLabel == null)
			return;
		
		// The label's GameObject is cached on the first call.
		if(_altitudeGO == null)
			_altitudeGO = _altitudeLabel.gameObject;
		
		// Below 13 the label is hidden; at 13 or more it shows the value, e.g. 20.5 displays
		// "20.5m".
		if(MyPet.altitude >= 13f)
		{
			_altitudeGO.SetActive(true);
			_altitudeLabel.text = string.Format("{0}m", MyPet.altitude.ToString("0.##"));		
		}
		else
			_altitudeGO.SetActive(false);
	}

	void ToggleRewardIndicator(bool show = true)
	{
		_rewardIndicatorGO.SetActive(show);
	}

	void UpdateRewardLabel(string reward)
	{
		_rewardTypeLabel.text = reward;
	}

	void UpdateRewardDistance(float distance = 0)
	{
		_rewardDistanceLabel.text = string.Format("{0}m", distance.ToString("0.##"));		
	}

    void ToggleInfoButton(bool show = true)
    {
        _infoButtonGO.SetActive(show);
    }

    void ToggleNewIndicator(bool show = true)
    {
        if (_newIndicatorGO == null)
            return;

        _newIndicatorGO.SetActive(show);
    }

	/// <summary>
	/// Sample applies the current animation frame before Stop, so the bar keeps that pose; then
	/// every coroutine running on this HUD is stopped.
	/// </summary>
	public static void HideHidableMenu(bool delayHide = true)
	{
        instance._energyBarAnim.Sample();

        instance._energyBarAnim.Stop();

		instance.StopAllCoroutines();
	}

	void Update()
	{
        // Runs every frame, so the button is hidden during a critical process even after OnEnable
        // or InfoPopUp has shown it.
        _infoButtonGO.SetActive(TutorialManager.areAllTutorialsCompleted && !GameManager.isCriticalProcess);

		if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			// On release of the primary mouse button the energy animation is stopped, unless
			// energy is low or _isEnergyBarOn is false.
			if(EnergyManager.lowEnergy || !_isEnergyBarOn)
				return;
			
			HideHidableMenu(false);
		}
	}

	void OnDisable()
	{
		// Each removal mirrors one subscription in OnEnable, so a handler added there needs its
		// matching removal here.
		EnergyManager.OnEnergyBarUpdate       -= UpdateEnergyBar;		
		ScoreManager.updateDistanceEvent      -= UpdateDistanceLabel; 
		ScoreManager.updateAltitudeEvent      -= UpdateAltitudeLabel; 
		ScoreManager.onDistanceUpdateEvent    -= UpdateRewardDistance; 
		ScoreManager.onToggleDistanceIndicatorEvent     -= ToggleRewardIndicator; 
		ScoreManager.onRewardEvent            -= UpdateRewardLabel;
		PetMovement.onMoveEvent               -= ToggleDistanceIndicator;
		TutorialManager.onTutorialCompleteEvent -= CheckEnableButtons;
        InfoPopUp.onPopUpEvent                  -= ToggleInfoButton;
    }
}
