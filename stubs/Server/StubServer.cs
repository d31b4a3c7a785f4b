// Stand-in for the game's web server (ServerManager.DOMAIN), plain: an HttpListener on 127.0.0.1 answering GET requests from a JSON settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// The settings file is a JSON object: each key is a request path (e.g. "ads/ratios"), its value the JSON answered to GET on it. Other requests answer 404.
public static class StubServer {
	static HttpListener _listener;

	public static void Start(int port, string settingsPath) {
		Stop();
		Dictionary<string, string> answers = new Dictionary<string, string>();
		foreach (JProperty p in JObject.Parse(File.ReadAllText(settingsPath)).Properties()) { answers[p.Name.Trim('/')] = p.Value.ToString(Formatting.None); }
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		_listener = listener;
		Thread thread = new Thread(() => Serve(listener, answers));
		thread.IsBackground = true;
		thread.Start();
	}

	public static void Stop() {
		if (_listener != null) {
			_listener.Close();
			_listener = null;
		}
	}

	static void Serve(HttpListener listener, Dictionary<string, string> answers) {
		while (true) {
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string body;
			string path = context.Request.Url.AbsolutePath.Trim('/');
			if (context.Request.HttpMethod != "GET" || !answers.TryGetValue(path, out body)) body = null;
			bool found = body != null;
			byte[] bytes = Encoding.UTF8.GetBytes(found ? body : "");
			try {
				context.Response.StatusCode = found ? 200 : 404;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}
	}
}
