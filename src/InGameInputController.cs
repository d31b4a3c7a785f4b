/*
 * Turns left-mouse input into calls on InteractableObject. A press casts a ray along +z from the
 * pointer's world point and selects the interactable it hits. Holding drags the selected object;
 * when nothing is selected, a Poop under the pointer gets GotSelected instead. Release calls
 * EndOfDrag and clears the selection. Input is ignored outside the Game state, while time is
 * stopped, or while the syringe or shop UI is up.
 */
using UnityEngine;

public class InGameInputController : MonoBehaviour
{
    public static InteractableObject interactableObject;

    public Camera myCamera;
    public bool debugMode;

    LayerMask _ignoreLayers;

    Transform _myTF;

    Ray _deltaRay;

    float _cameraZPos;
    float _distanceToCamera;

    private enum TouchState
    {
        TouchDown,
        TouchDrag,
        TouchUp,
        None
    };

    void Awake()
    {
        _myTF = transform;

        if (myCamera == null)
        {
            myCamera = Camera.main;
        }

        _cameraZPos = myCamera.transform.position.z;

        if (interactableObject == null)
        {
            interactableObject = GetComponent<InteractableObject>();
        }

        // Ray mask that includes every layer except Wall and Water.
        _ignoreLayers = ~((1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Water")));
    }

    void OnEnable()
    {
        // Enabling clears any selection held by the static field.
        Reset();
    }

    void Reset()
    {
        interactableObject = null;

        // This distance is only used as the debug ray length.
        _distanceToCamera = Mathf.Abs(myCamera.transform.position.z - _myTF.position.z);
    }

    void Update()
    {
        if (!StateManager.Compare(State.Game)
            || Time.timeScale <= 0)
            return;

        if (UISyringe.isShown || UIShopManager.shopOn)
            return;

        // GetKey is also true on the press frame, so GetKeyDown must be tested first or the press
        // would be handled as a drag.
        if (Input.GetKeyDown(KeyCode.Mouse0))
            DoTouchBegan(Input.mousePosition);
        else if (Input.GetKey(KeyCode.Mouse0))
            DoTouchMoved(Input.mousePosition);
        else if (Input.GetKeyUp(KeyCode.Mouse0))
            DoTouchEnded(Input.mousePosition);
    }

    void DoTouchBegan(Vector3 touchPos)
    {
        Vector3 startPoint = PointToWorldPoint(touchPos);

        interactableObject = GetObjectOnPoint(startPoint);

        if (interactableObject != null)
        {
            interactableObject.GotSelected(PointToWorldPoint(touchPos));
        }
    }

    void DoTouchMoved(Vector2 touchPos)
    {
        // Check for interactableObject, If there is none, class derived classes.
        if (interactableObject == null)
        {
            Vector3 startPoint = PointToWorldPoint(touchPos);

            InteractableObject objOnPoint = GetObjectOnPoint(startPoint);

            if (objOnPoint == null)
            {
                return;
            }

            // A Poop reached this way is not stored as the selection, so later frames do not call
            // Drag on it.
            Poop poop = objOnPoint.GetComponent<Poop>();

            if (poop != null)
            {
                poop.GotSelected(startPoint);
            }

            return;
        }

        interactableObject.Drag(PointToWorldPoint(touchPos));
    }

    void DoTouchEnded(Vector2 touchPos)
    {
        if (interactableObject != null)
        {
            interactableObject.EndOfDrag();
        }

        Reset();
    }

    Vector3 PointToWorldPoint(Vector3 point)
    {
        // Sets the screen point's depth to the camera's distance to z = 0 when the camera is at
        // negative z: z = -10 gives depth 10.
        point.z = -_cameraZPos;
        point = myCamera.ScreenToWorldPoint(point);

        return point;
    }

    InteractableObject GetObjectOnPoint(Vector3 startPoint)
    {
        // The ray always starts at z = -10 and points along +z, whatever the camera's position.
        startPoint.z = -10.0f;

        _deltaRay = new Ray(startPoint, Vector3.forward);

        if (debugMode) Debug.DrawRay(_deltaRay.origin, _deltaRay.direction * _distanceToCamera, Color.red, 3);

        RaycastHit hit;

        if (Physics.Raycast(_deltaRay, out hit, Mathf.Infinity, _ignoreLayers))
        {
            if (hit.transform == null)
            {
                return null;
            }

            var interactableObj = hit.transform.GetComponent<InteractableObject>();

            if (interactableObj != null)
            {
                return interactableObj;
            }
        }

        return null;
    }
}
