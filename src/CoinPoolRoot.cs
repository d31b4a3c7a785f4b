using UnityEngine;

public class CoinPoolRoot : MonoBehaviour {
    public static Transform root;	
    // Use this for initialization
	void Start () {
        // Assigned in Start, so it stays null for anything that reads it during Awake.
        root = transform;
        	
	}

}
