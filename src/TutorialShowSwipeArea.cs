/*
 * Assistant step with no members of its own, so its behavior all comes from TutorialAssistant.
 */
using UnityEngine;

public class TutorialShowSwipeArea : TutorialAssistant {

}
