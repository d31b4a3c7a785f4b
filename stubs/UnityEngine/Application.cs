// Stand-in for Unity's platform services (Application, Screen, PlayerPrefs, Resources, Debug, SystemInfo, Handheld,
// WWW/WWWForm) and its assets (TextAsset, Texture, Texture2D, Sprite), plain: files in a data folder, real HTTP, a log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string made;
		// GAME_DATA_DIR, else <current directory>/data; created when missing.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				p = Path.GetFullPath(string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : p);
				if (p != made) { Directory.CreateDirectory(p); made = p; }
				return p;
			}
		}
		/// <summary>
		/// The application's base directory with trailing separators removed, unlike Unity, whose
		/// dataPath is the game's data folder inside the build.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		/// <summary>
		/// Always true in this stub; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static void LoadLevel(int index) { Player.pendingLoad = index; }
		public static void Quit() { Player.pendingQuit = true; }
		/// <summary>
		/// Only logs the address here, where Unity hands it to the system browser or the registered
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Player.Log("[OpenURL] " + url); }
		// Written at the end of the frame: a blank 1x1 PNG (a relative path lands in persistentDataPath).
		public static void CaptureScreenshot(string filename) { Player.screenshots.Add(filename); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720x1280 until SetResolution is called, unlike Unity, which reports the real
		/// screen or window size.
		/// </summary>
		static int w = 720, h = 1280;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		/// <summary>
		/// The fullscreen argument is ignored in this stub, whereas Unity switches fullscreen mode
		/// with it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
	}

	public static class Debug
	{
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Player.Log("[Log] " + Text(message)); }
		public static void LogWarning(object message) { Player.Log("[Warning] " + Text(message)); }
		public static void LogError(object message) { Player.Log("[Error] " + Text(message)); }
		/// <summary>
		/// Empty here; Unity draws the ray as a line in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	// Kept in <data>/PlayerPrefs.json, written through on every change.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Int = new Dictionary<string, int>();
			public Dictionary<string, float> Float = new Dictionary<string, float>();
			public Dictionary<string, string> String = new Dictionary<string, string>();
		}
		static Store store;
		static string file;

		static Store S
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (store == null || f != file)
				{
					file = f;
					store = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) ?? new Store() : new Store();
				}
				return store;
			}
		}
		internal static void Reload() { store = null; }
		public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(S, Formatting.Indented)); }
		static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(S.Int, key, value); }
		public static void SetFloat(string key, float value) { Set(S.Float, key, value); }
		public static void SetString(string key, string value) { Set(S.String, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return S.Int.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float v; return S.Float.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.String.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return S.Int.ContainsKey(key) || S.Float.ContainsKey(key) || S.String.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			if (S.Int.Remove(key) | S.Float.Remove(key) | S.String.Remove(key)) Save();
		}
		public static void DeleteAll() { store = new Store(); Save(); }
	}

	// A prefab registered by the host, else a file under <app>/Resources/, else (for GameObjects) a blank placeholder.
	public static class Resources
	{
		internal static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] texts = { ".txt", ".csv", ".json", ".bytes", ".xml" }, images = { ".png", ".jpg" };

		internal static void Clear() { prefabs.Clear(); loaded.Clear(); }
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			string key = path + "|" + (t == null ? "" : t.FullName);
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			o = Find(path, t);
			if (o != null) loaded[key] = o;
			return o;
		}
		static Object Find(string path, Type t)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1), file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			bool any = t == null || t == typeof(Object), prefab = any || t == typeof(GameObject);
			Action<GameObject> build;
			if (prefab && prefabs.TryGetValue(path, out build)) return Asset(name, build);
			if (any || t == typeof(TextAsset))
				foreach (string e in texts)
					if (File.Exists(file + e)) { TextAsset a = new TextAsset(File.ReadAllText(file + e)); a.name = name; return a; }
			if (any || t == typeof(Texture2D) || t == typeof(Texture))
				foreach (string e in images)
					if (File.Exists(file + e))
					{
						Texture2D x = new Texture2D(0, 0);
						x.LoadImage(File.ReadAllBytes(file + e));
						x.name = name;
						return x;
					}
			return prefab ? Asset(name, null) : null;
		}
		// An asset object: not in the scene, gets no messages; Instantiate copies it into the scene.
		static GameObject Asset(string name, Action<GameObject> build)
		{
			Scene.assetMode++;
			GameObject g = new GameObject(name);
			try { if (build != null) build(g); }
			catch (Exception e) { Player.LogException(e); }
			finally { Scene.assetMode--; }
			return g;
		}
	}

	public static class SystemInfo
	{
		// A GUID made once and kept in the data folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "DeviceId.txt");
				if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(f).Trim();
			}
		}
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	/// <summary>
	/// These calls only log in this stub; Unity shows or hides the system activity spinner on the
	/// device.
	/// </summary>
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { Player.Log("[Handheld] activity indicator style " + style); }
		public static void StartActivityIndicator() { Player.Log("[Handheld] activity indicator on"); }
		public static void StopActivityIndicator() { Player.Log("[Handheld] activity indicator off"); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// Real HTTP: GET, a form POST, or a POST of bytes with headers. error is null on a 2xx answer.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		volatile bool done;
		string err;
		byte[] data;

		public WWW(string url) : this(url, () => new HttpRequestMessage(HttpMethod.Get, url)) { }
		public WWW(string url, WWWForm form)
			: this(url, () => new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) }) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, () =>
		{
			HttpRequestMessage r = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? new byte[0]) };
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) r.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
					else if (!h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) r.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			return r;
		}) { }
		WWW(string url, Func<HttpRequestMessage> request) { this.url = url; task = Send(request); }

		async Task Send(Func<HttpRequestMessage> request)
		{
			try
			{
				using (HttpResponseMessage r = await client.SendAsync(request()).ConfigureAwait(false))
				{
					data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}
		// The player waits for the answer when a coroutine yields the request, so a request takes one frame.
		internal bool Wait() { try { task.Wait(); } catch (Exception) { } return done; }

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : ""; } }
	}

	public class TextAsset : Object
	{
		readonly string t;
		public TextAsset() : this("") { }
		public TextAsset(string text) { t = text ?? ""; }
		public string text { get { return t; } }
		/// <summary>
		/// Re-encodes the text as UTF-8. A binary .bytes file read through ReadAllText in
		/// Resources.Load therefore does not come back byte for byte, as it does from Unity's raw
		/// file bytes.
		/// </summary>
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(t); } }
		public override string ToString() { return t; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Takes the size from a PNG or JPEG header; false (size kept) for anything else.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P') { width = data[18] << 8 | data[19]; height = data[22] << 8 | data[23]; return true; }
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
				if (data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2)) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; return true; }
			return false;
		}
	}

	public class Sprite : Object { }
}
