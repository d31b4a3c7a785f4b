using UnityEngine;

/// <summary>
/// Lets the player drag this object (the syringe) with the pointer: a press on its collider picks
/// it up, it then follows the pointer on its own z while the button is held, and letting go or
/// ReleaseDrag drops it.
/// </summary>
public class Draggable : MonoBehaviour {

	private bool _isDragging;
	private Vector3 _offset;

	void Update() {

		if ( Input.GetMouseButtonDown( 0 ) ) {

			Vector3 point = PointerToWorldPoint();
			_isDragging = IsOnPoint( point );
			_offset = transform.position - point;

		} else if ( _isDragging && Input.GetMouseButton( 0 ) ) {

			transform.position = PointerToWorldPoint() + _offset;

		} else {

			_isDragging = false;

		}

	}

	/// <summary>
	/// Ends the current drag even while the button is still held; the next press starts a new one.
	/// </summary>
	public void ReleaseDrag() {

		_isDragging = false;

	}

	/// <summary>
	/// The pointer on the z = 0 plane, as InGameInputController reads it.
	/// </summary>
	Vector3 PointerToWorldPoint() {

		Camera cam = Camera.main;
		Vector3 point = Input.mousePosition;
		point.z = -cam.transform.position.z;

		return cam.ScreenToWorldPoint( point );

	}

	/// <summary>
	/// Casts into the screen from z = -10, as InGameInputController does, past the Wall and Water
	/// layers; the first collider hit must be this object or one of its children.
	/// </summary>
	bool IsOnPoint( Vector3 point ) {

		point.z = -10f;
		int layers = ~( ( 1 << LayerMask.NameToLayer( "Wall" ) ) | ( 1 << LayerMask.NameToLayer( "Water" ) ) );
		RaycastHit hit;

		if ( !Physics.Raycast( new Ray( point, Vector3.forward ), out hit, Mathf.Infinity, layers ) ) {
			return false;
		}

		for ( Transform t = hit.transform ; t != null ; t = t.parent ) {

			if ( t == transform ) {
				return true;
			}

		}

		return false;

	}

}
