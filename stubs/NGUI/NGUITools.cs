// Stand-in for NGUI's helpers NGUITools and NGUIMath, plain.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at its origin, on parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}

public static class NGUIMath
{
	// Puts trans where worldPos, seen through worldCam, appears to the UI camera.
	public static void OverlayPosition(Transform trans, Vector3 worldPos, Camera worldCam)
	{
		Camera myCam = UICamera.mainCamera;
		if (myCam == null) return;
		worldPos = myCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(worldPos));
		Transform parent = trans.parent;
		trans.localPosition = parent != null ? parent.InverseTransformPoint(worldPos) : worldPos;
	}
}
