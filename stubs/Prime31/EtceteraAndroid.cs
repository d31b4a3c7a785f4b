// Stand-in for Prime31's EtceteraAndroid plug-in, plain: toasts, review prompts and share sheets are logged.
using UnityEngine;

namespace Prime31 {
	public class EtceteraAndroid {
		public static void showToast(string text, bool useShortDuration) { Player.Log("[Toast] " + text); }

		// On a device this counts launches and prompts later; here the schedule is logged.
		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) {
			Player.Log(string.Format("[Review] scheduled after {0} launches, {1} h, every {2} h: {3} / {4}", launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message));
		}

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore) { Player.Log("[Review] " + title + " / " + message); }
		public static void openReviewPageInPlayStore(bool isAmazonAppStore) { Player.Log("[Review] open the store's review page"); }
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage) { Player.Log("[Share] " + subject + " / " + text + " / " + fullPathToImage); }
	}
}
