/*
 * Passes touch selection and dragging on to the pet head, and hands food that enters the mouth
 * trigger to the hunger system.
 */
using UnityEngine;

public class Mouth : InteractableObject {

	public override void GotSelected (Vector3 touchPos)
	{
		PetHead.instance.GotSelected(touchPos);
	}

	public override void Drag (Vector3 touchPos)
	{
		PetHead.instance.Drag(touchPos);
	}

	public override void EndOfDrag ()
	{
		PetHead.instance.EndOfDrag();
	}

	private float lastFeedTime = 0;
	private void OnTriggerEnter(Collider other) {
		// Any trigger within half a second of the last Food-tagged contact is ignored, and that
		// contact restarts the timer even when it has no Food component.
		if (Time.time - lastFeedTime < 0.5f) {
			return;
		}

		if (MyPet.ai.CheckState(CurrentState.Dead) || GameManager.gameEnd) {
			return;
		}

		if (other.tag == "Food") {
			Food food = other.GetComponent<Food>();
			if (food != null) {
				HungerSystem.instance.HungerCheck(food);
			}
			lastFeedTime = Time.time;	
		}
	}
}
