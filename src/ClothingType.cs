/// <summary>
/// Slot of a wearable, parsed by name from the clothing data; the name is also the Resources
/// sub-folder of its prefabs. Eye is the right-eye holder, Eyes both eyes.
/// </summary>
public enum ClothingType {
	Head = 0,
	Eye,
	Eyes,
	Pupil,
	Mask
}
