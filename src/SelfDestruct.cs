/*
 * Destroys its GameObject secondsToDestroySelf seconds after each enable, one second by default.
 */
using UnityEngine;
using System.Collections;

public class SelfDestruct : MonoBehaviour
{
	#region Inspector
	[SerializeField] float secondsToDestroySelf = 1f;
	#endregion
	#region Methods
	void OnEnable ()
	{
		StartCoroutine(DestroySelfCoroutine());
	}

	IEnumerator DestroySelfCoroutine ()
	{
		yield return new WaitForSeconds(secondsToDestroySelf);

		Destroy(gameObject);
	}
	#endregion
}
