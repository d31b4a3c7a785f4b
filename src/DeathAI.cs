/*
 * Plays death animations and hides two sprites on click. A click while the SniperCrosshair sits
 * below local y -4.25 sets DeathInt to 6, fires Die and returns, so the apple sprites stay
 * visible. Any other click hides both FunApple sprites. Entering a trigger plays DeathInt 1.
 */
using UnityEngine;

public class DeathAI : MonoBehaviour {

	Animator animator;

	// Use this for initialization
	void Start () {

		animator = GetComponent<Animator> ();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(0))
		{

			if (GameObject.Find("SniperCrosshair").GetComponent<SniperMove>().transform.localPosition.y < -4.25f)
			{

				animator.SetInteger ("DeathInt", 6);
				animator.SetTrigger ("Die");
				return;

			}

		}

		if (Input.GetMouseButtonDown(0))
		{
			GameObject.Find ("FunApple").GetComponent<SpriteRenderer> ().enabled = false;
			GameObject.Find ("FunAppleCCycle").GetComponent<SpriteRenderer> ().enabled = false;
		}

	}

	void OnTriggerEnter(Collider collider){
		Debug.Log("trig is success");
		animator.SetInteger ("DeathInt", 1);
		animator.SetTrigger ("Die");
	}

}
