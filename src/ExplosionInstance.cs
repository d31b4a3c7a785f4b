/*
 * Any instance's Awake stores its ParticleSystem in a static field, and Explode moves that system
 * to a point and emits 100 particles there.
 */
using UnityEngine;

public class ExplosionInstance : MonoBehaviour {

	private static ParticleSystem particles;
	
	private void Awake() {
		particles = GetComponent<ParticleSystem>();
	}

	public static void Explode(Vector3 pos) {
		if (particles != null) {
			particles.transform.position = pos;
			particles.Emit(100);
		}
	}
}
