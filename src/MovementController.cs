using UnityEngine;

/// <summary>
/// Unity component whose Start and Update hooks are both empty, so attaching it has no effect.
/// </summary>
public class MovementController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
