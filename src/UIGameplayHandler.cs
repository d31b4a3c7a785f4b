using UnityEngine;

/// <summary>
/// for the Gameplay Screen
/// </summary>

public class UIGameplayHandler : MonoBehaviour
{
  
	/// <summary>
	/// Base handler for the gameplay screen; every member here is an empty default meant to be
	/// overridden.
	/// </summary>
	private static UIGameplayHandler _instance;
	
	#region properties
	
	public UILabel statsLabel;
	public UISprite nightMask;
	public Animation levelupAnim;
    public string _previousText = string.Empty;
	
	public static string diagnosis = string.Empty;
	public static string reason = string.Empty;
	
	/// <summary>
	/// When no handler exists in the scene, one is added to AbstractionManager.go, so this getter
	/// never returns null if that object exists.
	/// </summary>
	public static UIGameplayHandler instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<UIGameplayHandler>();
				
				if (_instance == null)
				{
					_instance = AbstractionManager.go.AddComponent<UIGameplayHandler>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The base class has no labels, so both positions default to Vector3.zero.
	/// </summary>
	public virtual Vector3 _coinValuePos
	{
		get { return Vector3.zero; }
	}

	public virtual Vector3 _scoreValuePos
	{
		get { return Vector3.zero; }
	}


	
	#endregion
	
	/// <summary>
	/// Init the ui with the pet's wallet and such
	/// </summary>
	public virtual void SetMoney()
	{
	}

	/// <summary>
	/// Sets the score at game starting up
	/// </summary>
	public virtual void UpdateScore()
	{
	}
	
	/// <summary>
	/// No-op here; txt and txt2 are whatever a subclass chooses to show.
	/// </summary>
	public virtual void SetDiagnosis(string txt, string txt2)
	{
	}
	
	public virtual void SetText(string txt)
	{
	}
	
	/// <summary>
	/// Revert to a saved string passed to SetText
	/// Can be used when UILabel text is temporarily change
	/// Ex: Taps on poison omelette
	/// </summary>
	public virtual void SetPreviousText()
	{
	}
	
	public virtual void DoLevelUp()
	{
	}
	
	public virtual void ToggleNightMask(bool isShown = false)
	{
	}
}
