/*
 * Builds endless ground by moving the rearmost flat piece to the front as the target advances, and
 * inserts obstacle pieces at set distances. Start sorts the obstacles by first-appear distance, so
 * the tutorial obstacles arrive in that order. After the largest first-appear distance, a random
 * obstacle appears every 100 to 299 units. The static index and position let InitLandData set up a
 * run before Start.
 */
using UnityEngine;
using System.Collections;

public class Landsgenerator : MonoBehaviour {

	[SerializeField]
	private Transform _target;

    [SerializeField]
    private float _maxDist = 10f;

    [SerializeField]
    private float _distOffset = 2f;

    [SerializeField]
	private Transform[] _flatLands;

	[SerializeField]
	private ObstacleLand[] _obstacleLands;

	public static float _nextObstaclePos;

	public static int _nextObstacleIndex = 0;

	private Transform _furthestLand;

	/// <summary>
	/// Flat pieces ordered by x, so the front of the queue is always the rearmost piece.
	/// </summary>
	private Queue _lands = new Queue();

    private int _maxObstacleIndex;

    /// <summary>
    /// First-appear distance of the last sorted obstacle; below it, obstacles come in order instead
    /// of at random.
    /// </summary>
    private float _maxTutorialDist;

    /// <summary>
    /// A zero position means a fresh run: the index and the position are reset, and the position
    /// is settled later in SetupFirstObstacle.
    /// </summary>
    public static void InitLandData (int nextObstacle, float obstaclePos) {

		if (obstaclePos == 0) {
			_nextObstacleIndex = 0;
			_nextObstaclePos = 0;
		}else {
			
            _nextObstacleIndex = nextObstacle;
            _nextObstaclePos = obstaclePos;
        }
	}

    private void SetupFirstObstacle()
    {

        // Depends on the sort in Start running first, so the last element has the largest
        // distance.
        _maxTutorialDist = _obstacleLands[_obstacleLands.Length - 1].firstAppearDist;

        // Example with distances 100, 200 and 300: a saved position of 250 drops back to 100,
        // restarting at the first obstacle. A saved 350 keeps both the saved position and the
        // saved index.
        _nextObstaclePos = (_nextObstaclePos < _maxTutorialDist) ?
            _obstacleLands[0].firstAppearDist : _nextObstaclePos;

        if (_nextObstaclePos < _maxTutorialDist)
        {

            // Sets the index to the last obstacle whose first-appear distance has been reached.
            // With distances 100, 200, 300 and a position of 100, the index becomes 0.
            for (int i = 0; i < _obstacleLands.Length; i ++)
            {

                if (_nextObstaclePos >= _obstacleLands[i].firstAppearDist)
                {
                    _nextObstacleIndex = i;
                }

            }
        }

    }

	void Start ()
    {

		System.Array.Sort(_obstacleLands, delegate (ObstacleLand a, ObstacleLand b) {
			return a.firstAppearDist.CompareTo(b.firstAppearDist);
		});

        SetupFirstObstacle();

        CreateLands ();

    }

    public void CreateLands ()
	{
        // Layout starts 30 units behind WorldManager.lastXPos. With lastXPos at 100, the first
        // flat piece sits at 70 and each next piece is _distOffset further on.
        float currentXPos = WorldManager.lastXPos - 30f;

        for (int i = 0; i < _flatLands.Length; i++) {
			// A passed obstacle position places the current obstacle here and shifts the following
			// flat pieces past its width. The index stays the same, and the next position moves
			// 200 units on.
			if (currentXPos > _nextObstaclePos) {

				ObstacleLand obstacleLand = _obstacleLands [_nextObstacleIndex];

				Vector3 pos = obstacleLand.transform.position;
				pos.x = currentXPos;

				obstacleLand.transform.position = pos;
				obstacleLand.gameObject.SetActive (true);

				currentXPos += obstacleLand.width;

				_nextObstaclePos += 200f;

			}

			Vector3 landPos = _flatLands [i].position;
			landPos.x = currentXPos;

			_flatLands [i].position = landPos;

			currentXPos += _distOffset;

		}

	}

	void OnEnable ()
	{

		QueueLands ();

	}

	void QueueLands () {
		// Sorting runs in OnEnable, before Start. CreateLands then places pieces in this same
		// order at rising x, so the queue order still holds.
		System.Array.Sort (_flatLands, delegate (Transform a, Transform b) {
			return a.position.x.CompareTo (b.position.x);
		});

		_lands = new Queue(_flatLands);
		_furthestLand = _flatLands [_flatLands.Length - 1];
	}

	void FixedUpdate() {
		Transform previousLand = (Transform)_lands.Peek ();

		// Recycling waits until the target is more than _maxDist past the rearmost piece.
		float targetDist = _target.position.x - previousLand.position.x;

		if (targetDist > _maxDist) {
			// Once the frontmost piece is beyond the next obstacle position, the obstacle goes
			// right after it, and the recycled flat piece follows the obstacle.
			if (_furthestLand.position.x > _nextObstaclePos) {
				ObstacleLand obstacleLand = _obstacleLands [_nextObstacleIndex];
				obstacleLand.gameObject.SetActive (true);

				Vector3 pos = obstacleLand.transform.position;
				pos.x = (_furthestLand.position.x + _distOffset);

				obstacleLand.transform.position = pos;

				// The recycled flat piece goes just after the obstacle so the ground continues
				// past it, at its own height and depth.
				previousLand.position = new Vector3(pos.x + obstacleLand.width, previousLand.position.y, previousLand.position.z);

                // In the tutorial range, the next sorted obstacle comes at its own first-appear
                // distance.
                if (_nextObstaclePos < _maxTutorialDist)
                {

                    _nextObstacleIndex++;
                    _nextObstaclePos = _obstacleLands[_nextObstacleIndex].firstAppearDist;

                }
                else
                {

                    // The integer Random.Range excludes its maximum, so any obstacle index can
                    // come next, and the gap is 100 to 299 units.
                    _nextObstacleIndex = UnityEngine.Random.Range(0, _obstacleLands.Length);
                    _nextObstaclePos += UnityEngine.Random.Range(100, 300);

                }

            } else {
				// With no obstacle due, the recycled piece simply goes _distOffset after the
				// current frontmost piece.
				previousLand.position = _furthestLand.position + Vector3.right * _distOffset;
			}

			// The moved piece leaves the front of the queue and joins the back, becoming the new
			// frontmost piece.
			_lands.Dequeue ();
			_lands.Enqueue (previousLand);
			_furthestLand = previousLand;
		}
	}
}
