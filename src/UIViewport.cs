using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera, usually the main one.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Camera that indicates the top-left corner of the viewport area.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Camera that indicates the bottom-right corner of the viewport area.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Size to use for the viewport's camera when it has the full viewport.
	/// This value will be multiplied by the relative size of the viewport.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Hiding the top-left marker turns this camera off.
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);
				// Screen y grows upward, so the viewport's bottom edge comes from bottomRight.
				// With a 1000x800 screen, a=(100,600) and b=(500,200) give the rect (0.1, 0.25,
				// 0.4, 0.5).
				Rect rect = new Rect(a.x / Screen.width, b.y / Screen.height, (b.x - a.x) / Screen.width, (a.y - b.y) / Screen.height);

				// The orthographic size scales with the viewport's height fraction. In the example
				// above this is fullSize * 0.5.
				float ratio = fullSize * rect.height;
				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != ratio) mCam.orthographicSize = ratio;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
