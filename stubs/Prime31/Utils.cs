// Stand-in for Prime31's Utils, plain: logObject writes the object as indented JSON through Debug.Log.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31 {
	public static class Utils {
		public static void logObject(object obj) {
			string text;
			try { text = JsonConvert.SerializeObject(obj, Formatting.Indented); }
			catch (Exception) { text = "" + obj; }
			Debug.Log(text);
		}
	}
}
