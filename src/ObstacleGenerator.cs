/*
 * Shows one obstacle at a time, 30 units ahead of the pet, each time the pet covers another 100
 * units of distance. The previous obstacle is hidden first. The pool of obstacles to choose from
 * grows with distance and is capped at the array length.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {

	[SerializeField]
	private GameObject[] _obstacles;

	private GameObject _lastObstacle;

	private float _nextObstaclePos = 100f;

	void FixedUpdate () {

		if (MyPet.distance > _nextObstaclePos) {
			SpawnNewObstacle ();
			SetNextObstaclePos ();
		}

	}

	void SpawnNewObstacle () {

		int maxObstacleIndex = 0;

		// Distances 50 to 200 use the first two obstacles, other distances under 500 use four,
		// under 1000 use five, and anything further uses six.
		if (MyPet.distance > 50f && MyPet.distance < 200f) {
			maxObstacleIndex = 2;
		}else if (MyPet.distance < 500f) {
			maxObstacleIndex = 4;
		}else if (MyPet.distance < 1000f) {
			maxObstacleIndex = 5;
		}else {
			maxObstacleIndex = 6;
		}

		if (maxObstacleIndex > _obstacles.Length)
			maxObstacleIndex = _obstacles.Length;

		if (_lastObstacle != null) {
			_lastObstacle.SetActive (false);
		}

		// The integer Random.Range excludes its maximum, so the pick is an index from 0 to
		// maxObstacleIndex - 1.
		_lastObstacle = _obstacles [Random.Range (0, maxObstacleIndex)];

		Vector3 pos = _lastObstacle.transform.position;
		pos.x = MyPet.distance + 30f;

		_lastObstacle.transform.position = pos;

		_lastObstacle.SetActive (true);

	}

	void SetNextObstaclePos () {
		_nextObstaclePos += 100f;
	}

}
