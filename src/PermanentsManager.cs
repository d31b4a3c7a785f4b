/*
 * Keeps one persistent object across scene loads and spawns the permanent prefab under it once.
 */
using UnityEngine;

public class PermanentsManager : MonoBehaviour
{	
	#region Exposed Param
	[SerializeField]
	private GameObject _permanentGO;
	#endregion
	
	#region Grobal
	public static PermanentsManager instance;
	#endregion
	
	#region Monobehavior Callbacks
	void Awake()
	{	
		if(PermanentsManager.instance != null)
		{
			// Later copies destroy themselves, so the prefab child exists only once.
			Destroy(gameObject);
			return;
		}
		
		PermanentsManager.instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		NGUITools.AddChild(gameObject, _permanentGO);
	}
	#endregion
}
