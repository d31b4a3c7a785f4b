// Stand-in for Unity's small namespaces: UnityEngine.Events (UnityAction), UnityEngine.SocialPlatforms (TimeScope),
// and UnityEngine.SceneManagement and UnityEngine.UI, which the game imports without using anything from them.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
}

namespace UnityEngine.SceneManagement
{
	// Placeholder so `using UnityEngine.SceneManagement;` compiles; nothing is used from it.
	public static class SceneManager { }
}

namespace UnityEngine.UI
{
	// Placeholder so `using UnityEngine.UI;` compiles; nothing is used from it.
	public static class LayoutUtility { }
}
