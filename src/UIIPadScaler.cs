/*
 * Shrinks its object by scale when ScreenHelper.ratio lies between 0.749 and 1.334, then removes
 * itself so this runs once.
 */
using UnityEngine;

public class UIIPadScaler : MonoBehaviour {
	[SerializeField] private float scale = 0.9f;

	void Start() {
		if(ScreenHelper.ratio <= 1.334f && ScreenHelper.ratio >= 0.749f) {
			transform.localScale = scale * transform.localScale;
		}
		Destroy(this);
	}
}
