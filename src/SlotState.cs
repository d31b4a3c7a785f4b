/// <summary>
/// State of a syringe inventory slot.
/// </summary>
public enum SlotState {
	Empty = 0,
	Taken,
	Locked
}
