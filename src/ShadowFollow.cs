/*
 * Keeps a shadow on the first surface below targetTF, ignoring the Pet and Limb layers.
 */
using UnityEngine;

public class ShadowFollow : MonoBehaviour
{
    #region Properties
    public Transform targetTF;
	private Transform _myTF;
	/// <summary>Layer mask to avoid.</summary>
    private int _ignoredMask;
    public float highOffset = 0.5f;
    #endregion

    #region Methods
    void Awake()
    { 
		_myTF = transform;
    }

	void Start ()
	{
		_ignoredMask = 1 << LayerMask.NameToLayer("Pet") 
						| 1 << LayerMask.NameToLayer("Limb");
	}

	void Update ()
	{
		RaycastHit _hit = new RaycastHit();
        // Casts from one unit above the target straight down for up to 300 units; the inverted
        // mask skips the pet's own colliders.
        if (Physics.Raycast(targetTF.position + Vector3.up * 1f, Vector3.down, out _hit, 300f, ~(_ignoredMask)))
        {
            _myTF.position =_hit.point + Vector3.up * highOffset;    
        }
        else
        {
            // When nothing is hit, the shadow is parked at y = -200.
            _myTF.position = Vector3.down * 200;
        }
	}
	#endregion
}
