using UnityEngine;

public class PetHead : InteractableObject
{
	#region Inspector
	[SerializeField] bool _draggable;
	#endregion

    #region Members
	float dragDist;
	private Vector3 _touchStartPos = Vector3.zero;
	private Vector3 _deltaPos = Vector3.zero;

	private static PetHead _instance;
	#endregion

	#region Properties
	public static PetHead instance{
		get{
            if (_instance == null){
				_instance = FindObjectOfType<PetHead>();
			}
			return _instance;
		}
	}
	#endregion

	#region Methods
	public override void GotSelected (Vector3 touchPos)
	{
		if(!_draggable){
			return;
		}
		_touchStartPos = touchPos; //position just where the touch has happened.
		dragDist = 0;

		MyPet.ai.ToggleDraggable(true);
	}

	public override void Drag (Vector3 touchPos)
	{
		if (!_draggable){
			return;
		}

        //Accumulates the drag distance and moves the pet along with the drag.
		_deltaPos = touchPos - _touchStartPos;

		// dragDist starts at 0 with each drag, and EndOfDrag runs only on the call that takes the
		// total past 1.
		dragDist += _deltaPos.magnitude;

		if (dragDist > 1 && dragDist - _deltaPos.magnitude <= 1)
		{ 
			EndOfDrag();
		}

		// z is pinned at 0 to keep the dragged pet on the same plane that PetMovement enforces.
		Vector3 curPos = _myTF.position + _deltaPos;
		curPos.z = 0;
		_myTF.position = curPos;

		// The start point moves with every call, so each delta is measured from the previous
		// touch.
		_touchStartPos = touchPos;
	}

	public override void EndOfDrag ()
	{
		if (GameManager.gameEnd){
			return;
		}

		MyPet.ai.ToggleDraggable(false);
		BoredomSystem.instance.BoredomCheck(1);
	}
	#endregion
}
