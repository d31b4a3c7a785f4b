/*
 * Dresses the pet. Wear instantiates a prefab from Resources for the item's type and name and
 * hands it to ReplaceClothing. ReplaceClothing parents it under the holder for that type, destroys
 * the item previously stored for that type and stores the new one. Pupil items go to ReplacePupil
 * instead.
 */
using UnityEngine;

public class ClothingHandler : MonoBehaviour
{

	private const string CLOTHING_PATH = "Prefabs/Accessories/";

	[SerializeField]
	private Transform headHolder;
	[SerializeField]
	private Transform maskHolder;
	[SerializeField]
	private Transform leftEyeHolder;
	[SerializeField]
	private Transform rightEyeHolder;
	[SerializeField]
	private Transform eyesHolder;

	[SerializeField]
	private Transform leftPupil;
	[SerializeField]
	private Transform rightPupil;

	private Transform headwear;
	private Transform mouthwear;

	private Transform leftEyewear;
	private Transform rightEyewear;
	private Transform eyeswear;

	private Transform pupilwear;

	public void Wear (ClothingItemData c)
	{
		if (c.clothingType == ClothingType.Pupil) {
			ReplacePupil (c);
		} else {
			// The path is CLOTHING_PATH, the enum name, a slash and the item name, so a prefab
			// must exist at exactly that path for Instantiate to get an object.
			GameObject wearObject = Instantiate (Resources.Load (CLOTHING_PATH + c.clothingType + "/" + c.name)) as GameObject;
			Transform wear = wearObject.transform;

			ReplaceClothing (wear, c.clothingType);
		}


	}

	private void ReplaceClothing (Transform tf, ClothingType ct)
	{
		// Types without a case here are not parented and no old item is removed, but scale and
		// position are still reset below.
		switch (ct) {
		case ClothingType.Eye:
			tf.parent = rightEyeHolder;

			RemoveOldClothing (rightEyewear);

			rightEyewear = tf;

			break;
		case ClothingType.Eyes:
			tf.parent = eyesHolder;

			RemoveOldClothing (eyeswear);

			eyeswear = tf;

			break;
		case ClothingType.Head:
			Debug.Log (headHolder.name);
			tf.parent = headHolder;

			RemoveOldClothing (headwear);

			headwear = tf;

			break;
		case ClothingType.Mask:
			tf.parent = maskHolder;

			RemoveOldClothing (mouthwear);

			mouthwear = tf;

			break;
		}

		// Reset after parenting so the item sits at its holder's origin at unit scale.
		tf.localScale = Vector3.one;
		tf.localPosition = Vector3.zero;
	}

	private void RemoveOldClothing (Transform oldClothing)
	{
		if (oldClothing != null) {
			Destroy (oldClothing.gameObject);
		}	
	}

	private void ReplacePupil (ClothingItemData c)
	{
		Debug.Log ("pupil replacement in progress");
	}
}
