/*
 * Plays a slow-motion hit: it explodes, slows time, then hides this object and knocks the pet
 * away.
 */
using UnityEngine;
using System.Collections;

public class Killer : MonoBehaviour {

	public Vector3 dir = new Vector3(0.5f,0.5f,0);

	public void DeSpawn(){
		StartCoroutine(SlowMotionHit());
	}

	private IEnumerator SlowMotionHit(){
		ExplosionInstance.Explode(transform.position);
		Time.timeScale = 0.2f;
		// WaitForSeconds uses scaled time, so at a time scale of 0.2 this waits 1 real second.
		yield return new WaitForSeconds(0.2f);

		gameObject.SetActive(false);
		Time.timeScale = 1;
		MyPet.ai.DoNormal();
		MyPet.rb.AddForce(dir * 120,ForceMode.Impulse);
	}
}
