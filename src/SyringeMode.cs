/// <summary>
/// Mode of the syringe panel: browse, pick one to inject, combine, or hide.
/// </summary>
public enum SyringeMode {
	Menu = 0,
	Use,
	Fuse,
	Close
}
