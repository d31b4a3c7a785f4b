using UnityEngine;

/// <summary>
/// Component whose Start and Update hooks are both empty.
/// </summary>
public class Database : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
