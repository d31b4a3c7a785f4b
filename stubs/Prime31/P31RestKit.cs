// Stand-in for Prime31's P31RestKit namespace: SyringeItemSlot.cs and SyringeManager.cs import it and use nothing from it.
namespace P31RestKit {
	// Placeholder so the namespace exists; the game uses no type from it.
	public static class RestKitPlaceholder { }
}
