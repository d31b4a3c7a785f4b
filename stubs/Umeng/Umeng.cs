// Stand-in for the Umeng analytics Unity SDK (Umeng.Analytics, Umeng.GA), plain: each event is logged.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng {
	public class Analytics {
		internal static void Send(string line) { Player.Log("[Umeng] " + line); }
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Send("start " + appKey + " channel " + channelId); }

		/// <summary>
		/// Does nothing in this stub, while the real SDK switches its own debug logging on or off;
		/// here every event is logged whatever the setting.
		/// </summary>
		public static void SetLogEnabled(bool value) { }
		public static void onKillProcess() { Send("kill process"); }
		public static void PageBegin(string pageName) { Send("page begin " + pageName); }
		public static void PageEnd(string pageName) { Send("page end " + pageName); }
		public static void Event(string eventId) { Send("event " + eventId); }
		public static void Event(string eventId, Dictionary<string, string> attributes) { Send("event " + eventId + " " + Join(attributes)); }
		public static void Event(string eventId, Dictionary<string, string> attributes, int value) { Send("event " + eventId + " " + Join(attributes) + " value=" + value); }

		static string Join(Dictionary<string, string> attributes) {
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> pair in attributes) { parts.Add(pair.Key + "=" + pair.Value); }
			return "{" + string.Join(", ", parts) + "}";
		}
	}

	public class GA : Analytics {
		public enum BonusSource { Source2 = 2, Source3 = 3, Source4 = 4, Source5 = 5 }
		public enum PaySource { Source9 = 9 }

		public static void ProfileSignIn(string userId) { Send("sign in " + userId); }
		public static void Bonus(double coin, BonusSource source) { Send("bonus " + coin + " coins from " + source); }
		public static void Bonus(string item, int amount, double price, BonusSource source) { Send("bonus " + amount + " " + item + " (price " + price + ") from " + source); }
		public static void Pay(double cash, PaySource source, double coin) { Send("pay " + cash + " via " + source + " for " + coin + " coins"); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Send("pay " + cash + " via " + source + " for " + amount + " " + item + " (price " + price + ")"); }
		public static void Use(string item, int amount, double price) { Send("use " + amount + " " + item + " (price " + price + ")"); }
	}
}
