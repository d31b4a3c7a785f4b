/*
 * Kills the pet by concussion when a Food- or Killer-tagged collider enters the head trigger,
 * unless the pet is dead, the game has ended, or that food is the object being held.
 */
using UnityEngine;

public class HeadCollider : MonoBehaviour {

	private void OnTriggerEnter(Collider other) {
		if (MyPet.ai.CheckState(CurrentState.Dead) || GameManager.gameEnd) {
			return;
		}
		if (other.tag != "Food" && other.tag != "Killer") {
			return;
		}
		Food food = other.GetComponent<Food>();
		if (InGameInputController.interactableObject != null && InGameInputController.interactableObject == food) {
			return;
		}
		MyPet.ai.DoDie(DiagnosisType.Concussion);
	}
}
