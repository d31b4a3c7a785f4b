/*
 * Makes the camera follow a target each frame, easing both position and orthographic size toward
 * goals. Above _yThreshold the target's height is compressed and the camera zooms out to keep it
 * in view.
 */
using UnityEngine;
public class CameraPos : MonoBehaviour {

	[SerializeField]
	private float _yThreshold = 9f,
	_speed = 6f,
	_ratio = 0.4f;
	private const float MIN_CAM_SIZE = 6f;

	/// <summary>
	/// The following offset will never change.
	/// </summary>
	[SerializeField]
	private float _xOffset,
	_yOffset,
	_zOffset;

    [SerializeField]
	private Transform _targetTf;
	private float _xDistance, _yDistance;

	private Transform _myTf;
	private Camera _gameCamera;


	void Start ()
	{
		_myTf = transform;

		// Making sure that we never reach 0
		if (_yThreshold < _yOffset) {
			_yThreshold = _yOffset;
		}
		_gameCamera = GetComponent<Camera> ();
    }

	void Update ()
	{
		if (_targetTf == null) {
			Debug.LogError ("CameraPos.Update _targetTf type of <Transform> was not referenced!");
			return;
		}

		// Shift sideways by _xOffset only while the pet moves or offline poop is being generated.
		float xDis = (MyPet.petMovement.isMoving || ClutterManager.generatingOfflinePoop) ? _xOffset : 0f;

		Vector3 wantedPosition = _targetTf.position;
		float targetCameraSize = MIN_CAM_SIZE;
		wantedPosition.z = _zOffset;

		if (wantedPosition.y > _yThreshold) {

			// Size is computed from the already compressed height; e.g. threshold 9, ratio 0.4,
			// target y 19 gives y = 9 + 10 × 0.16 = 10.6 and size 6 + 1.6 × 0.4 = 6.64.
			wantedPosition.y = _yThreshold + (wantedPosition.y - _yThreshold) * _ratio * _ratio;
			targetCameraSize = MIN_CAM_SIZE + (wantedPosition.y - _yThreshold) * _ratio;
		}

		wantedPosition.y += _yOffset;
		wantedPosition.x += xDis;

		// Each frame closes a Time.deltaTime × _speed share of the remaining gap; at 60 fps with
		// speed 6 that is one tenth.
		_gameCamera.orthographicSize = Mathf.Lerp (_gameCamera.orthographicSize, targetCameraSize, Time.deltaTime * _speed);
		_myTf.position = Vector3.Lerp (_myTf.position, wantedPosition, Time.deltaTime * _speed);
	}
}
