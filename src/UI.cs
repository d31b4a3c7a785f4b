// The game imports this namespace (Nightmare.cs: using UI;) and uses nothing from it; the
// placeholder type below only makes the namespace exist.
namespace UI {

	public static class NamespacePlaceholder {

	}

}
