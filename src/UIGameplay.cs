/*
 * Drives the gameplay HUD: the coin count, the score or level progress, a status bubble that
 * slides in and out, the night mask and the level-up animation. Start fills the coin and score
 * labels, then subscribes six handlers to GameplayUIManager events, and OnDestroy removes those
 * same six. Each status message cancels any pending hide coroutine, so the newest message always
 * gets its own full two seconds on screen. Static position getters expose label positions to other
 * code and fall back to Vector3.zero when no instance or label is present.
 */
#region using directives

using UnityEngine;

#endregion

public class UIGameplay : MonoBehaviour
{
    [SerializeField]
    private GameObject _statsGO;
    
    [SerializeField]
    private UILabel _statsLabel;

	[SerializeField]
	private GameObject _poopIconGO;

    [SerializeField]
    private UILabel _coinValueLabel;

    [SerializeField]
    private UILabel _scoreLabel;
    
    [SerializeField]
    private Animation _coinsAnim;
    
    [SerializeField]
    private Animation _scoreAnim;

    [SerializeField]
    private UISprite _nightMask;

    [SerializeField]
    private Animation _levelupAnim;
    
    private System.Collections.IEnumerator _hideStatusCoroutine;
    private static UIGameplay _instance;
    
    private string _diagnosis = string.Empty;
    private string _reason = string.Empty;
    private string _previousText = string.Empty;
    
    
    
    /// <summary>
    /// Returns Vector3.zero both when no UIGameplay is in the scene and when the label is
    /// unassigned, so callers cannot tell those cases from a label sitting at the origin.
    /// </summary>
    public static Vector3 coinValuePos
    {
        get
        {
            if (instance == null)
            {
                return Vector3.zero;
            }

            return instance._coinValueLabel != null ? instance._coinValueLabel.transform.position : Vector3.zero;
        }
    }

    public static Vector3 scoreValuePos
    {
        get
        {
            if (instance == null)
            {
                return Vector3.zero;
            }
            return instance._scoreLabel != null ? instance._scoreLabel.transform.position : Vector3.zero;
        }
    }
    
    /// <summary>
    /// The labels are filled before subscribing so the HUD shows current values before any event
    /// fires; the greeting then goes through the same slide-in path as event-driven messages.
    /// </summary>
    private void Start()
    {
        UpdateMoney();
        UpdateScore();
        
        GameplayUIManager.OnStatusChange += SetStatus;
        GameplayUIManager.OnUpdateScore += UpdateScore;
        GameplayUIManager.OnUpdateMoney += UpdateMoney;
        GameplayUIManager.OnToggleLights += ToggleNightMask;
        GameplayUIManager.OnLevelUp += DoLevelUp;
		GameplayUIManager.OnFreePoopStatus += FreePoopStatus;
        
        SetStatus("Hi, I'm Brian!");
    }

    private void UpdateMoney()
    {
        if (instance._coinValueLabel == null)
        {
            Debug.LogError("UIGameplay.SetMoney() - _coinValueLabel was not referenced!");
            return;
        }
        _coinValueLabel.text = MoneyManager.coins.ToString();
        _coinsAnim.Play();
    }

    /// <summary>
    /// Picks one of three texts: "EVOLVING" while an evolution is scheduled, the bare score at max
    /// level, otherwise score over the experience needed, e.g. 40 and 100 give "40/100".
    /// </summary>
    private void UpdateScore()
    {
        if (_scoreLabel == null)
        {
            return;
        }

        if (LevelManager.scheduledForEvolution)
        {
            _scoreLabel.text = "EVOLVING";
        }
        else
        {
            if (LevelManager.isMaxLevel)
            {
                _scoreLabel.text = ScoreManager.currentScore.ToString();
            }
            else
            {
                _scoreLabel.text = string.Format("{0}/{1}", ScoreManager.currentScore, LevelManager.expNeededToLevelUp);
            }      
        }
        
        _scoreAnim.Play();
    }

	/// <summary>
	/// SetStatus hides the poop icon, so the icon must be shown after it, not before.
	/// </summary>
	private void FreePoopStatus(string txt)
	{
		SetStatus(txt);

		if (_poopIconGO!= null)
		{
			_poopIconGO.SetActive(true);
		}
	}
	
    private void SetStatus(string txt)
    {
		if (_poopIconGO!= null)
		{
			_poopIconGO.SetActive(false);
		}

        // Stopping the old coroutine keeps an earlier timer from sliding the bubble away before
        // the new message has had its two seconds.
        if (_hideStatusCoroutine!= null)
        {
            StopCoroutine(_hideStatusCoroutine);
        }
        // update status text
    
        _statsLabel.text = txt;

        // _previousText keeps the last message other than "Afraid".
        if (txt!= "Afraid")
        {
            _previousText = txt;
        }
		
		// Slides the bubble to local y 80 in 0.25 seconds; HideStatusCoroutine later moves it back
		// to y -50.
		iTween.MoveTo(_statsGO, iTween.Hash(
            "isLocal", true,
            "y", 80,
            "time", .25f,
            "easeType", "linear"));
		
        _hideStatusCoroutine = HideStatusCoroutine();
        StartCoroutine(_hideStatusCoroutine);
    }
    
    private System.Collections.IEnumerator HideStatusCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
         iTween.MoveTo(_statsGO, iTween.Hash(
            "isLocal", true,
            "y", -50,
            "time", .25f,
            "easeType", "linear"));
    }

    private void DoLevelUp()
    {
        _levelupAnim.Play();
    }

    /// <summary>
    /// The mask's enabled state is the inverse of the argument, so passing true hides the mask and
    /// calling with no argument shows it.
    /// </summary>
    private void ToggleNightMask(bool isShown = false)
    {
       _nightMask.enabled = !isShown;
    }

    private void OnDestroy()
    {
        GameplayUIManager.OnStatusChange -= SetStatus;
        GameplayUIManager.OnUpdateScore -= UpdateScore;
        GameplayUIManager.OnUpdateMoney -= UpdateMoney;
        GameplayUIManager.OnToggleLights -= ToggleNightMask;
        GameplayUIManager.OnLevelUp -= DoLevelUp;
		GameplayUIManager.OnFreePoopStatus -= FreePoopStatus;
    }

    /// <summary>
    /// Found lazily with FindObjectOfType and cached; it stays null when no UIGameplay exists,
    /// which the position getters check.
    /// </summary>
    public static UIGameplay instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIGameplay>();
            }
            return _instance;
        }
    }
}
