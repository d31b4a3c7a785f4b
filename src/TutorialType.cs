/// <summary>
/// Tutorial lessons in the order TutorialManager runs them; the value is the lesson id kept in the
/// save. None means no current lesson.
/// </summary>
public enum TutorialType {
	None = 0,
	Boredom,
	Hygene,
	Sleep,
	Hunger,
	Sickness,
	Reward,
	End
}
