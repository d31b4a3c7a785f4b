/*
 * Maps a world position through the main camera's viewport onto a UI camera's world space.
 */
using UnityEngine;

public class AnimationHelper
{
	public static Vector3 WorldToUIPosition (Vector3 targetPos, Camera targetCamera = null)
	{
		var newPos = Camera.main.WorldToViewportPoint (targetPos);

		// With no UI camera, the raw viewport coordinates are returned.
		if (UICamera.mainCamera != null)
		{
			if (targetCamera == null)
			{
				newPos = UICamera.mainCamera.ViewportToWorldPoint (newPos);
			}
			else
			{
				newPos = targetCamera.ViewportToWorldPoint(newPos);
			}
		}
		
		newPos.z = 0;
		return newPos;
	}
}
