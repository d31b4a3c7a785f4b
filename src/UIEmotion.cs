/*
 * Shows the pet's emotion bubble. It listens to GameplayUIManager: an emotion change sets the
 * sprite for that state and plays the intro animation, and a hide event plays the hide animation.
 * The Animation component is cached in Awake. Each missing reference is logged and skipped rather
 * than thrown.
 */
using UnityEngine;

public class UIEmotion : MonoBehaviour {
	
	private const string INTRO_BUBBLE_ANIM = "IntroBubble";
	private const string HIDE_BUBBLE_ANIM = "HideBubble";
	
	public bool debugMode;

	public SpriteRenderer spriteEmoticon;
	
	public Sprite lonelySprite;
	
	public Sprite hungrySprite;
	
	public Sprite fullSprite;
	
	public Sprite dirtySprite;
	
	public Sprite tiredSprite;
	
	public Sprite sleepSprite;
	
	Animation _myAnim;
	
	//=============================================================
	// SINGLETON 
	//=============================================================

	private static UIEmotion _instance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static UIEmotion instance {
		get {
			if (_instance == null) {
				// Lazily found with FindObjectOfType and cached; null when no UIEmotion is in the
				// scene.
				_instance = FindObjectOfType<UIEmotion>();
			}
			return _instance;
		}
	}
	
	#region MONOBEHAVIOUR CALLBACK FUNCTION
	// Awake is called when the script instance is being loaded.
	void Awake() {
		_myAnim = GetComponent<Animation>();
	}
	
	void OnEnable() {
		// Subscribed while enabled; OnDisable removes both handlers.
		GameplayUIManager.OnHideBubble += HideBubble;
		GameplayUIManager.OnEmotionChange += PlayEmotion;
	}
	
	void HideBubble() {
		_myAnim.Play(HIDE_BUBBLE_ANIM);
	}
	
	void PlayEmotion(CurrentState currentState)
	{
		if(_myAnim == null)
		{
			Debug.Log(name+" UIEmotion animaton component is missing!");
			return;
		}
		
		// ChangeEmotion returns nothing, so the intro animation still plays when the sprite could
		// not be set and the bubble keeps the previous sprite.
		ChangeEmotion(currentState);
		_myAnim.Play(INTRO_BUBBLE_ANIM);
	}
	
	void ChangeEmotion(CurrentState currentState) {
		if(spriteEmoticon == null)
		{
			Debug.Log(name+" UIEmotion spriteEmoticon was not referenced!");
			return;
		}
		
		// With debugMode on, each emotion change is logged by state name.
		if(debugMode)
		{
			Debug.Log("UIEmotion :: ChangeEmotion() :: "+currentState.ToString());
		}
		
		// Any state not listed here leaves the current sprite unchanged; a missing sprite for a
		// listed state is logged and also leaves it unchanged.
		switch(currentState)
		{
		case CurrentState.Hungry:
			if(hungrySprite == null)
			{
				Debug.Log(name+" UIEmotion hungrySprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = hungrySprite;
			break;
		case CurrentState.Bored:
			if(lonelySprite == null)
			{
				Debug.Log(name+" UIEmotion lonelySprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = lonelySprite;
			break;
		case CurrentState.Full:
			if(fullSprite == null)
			{
				Debug.Log(name+" UIEmotion fullSprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = fullSprite;
			break;
		case CurrentState.Dirty:
			if(dirtySprite == null)
			{
				Debug.Log(name+" UIEmotion dirtySprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = dirtySprite;
			break;
		case CurrentState.Tired:
			if(tiredSprite == null)
			{
				Debug.Log(name+" UIEmotion tiredSprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = tiredSprite;
			break;
		case CurrentState.Asleep:
			if(sleepSprite == null)
			{
				Debug.Log(name+" UIEmotion sleepSprite was not referenced!");
				return;
			}
			spriteEmoticon.sprite = sleepSprite;
			break;
		}
	}
	
	void OnDisable() {
		GameplayUIManager.OnHideBubble -= HideBubble;
		GameplayUIManager.OnEmotionChange -= PlayEmotion;
	}
	#endregion
}
