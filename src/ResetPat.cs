using UnityEngine;

public class ResetPat : MonoBehaviour
{
	public static ResetPat instance;
	private float x, y, z;
	void Awake ()
	{
		instance = this;	
	}

	void Start ()
	{
		// Stores the local position, and PatReset writes it back as the local position.
		x = transform.localPosition.x;
		y = transform.localPosition.y;
		z = transform.localPosition.z;
	}
	
	public void PatReset ()
	{
		Vector3 p = new Vector3();
		p.x = x;
		p.y = y;
		p.z = z;	
		transform.localPosition = p;
	}
}
