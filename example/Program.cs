// The start: plays Unity's player for the game. Builds scene 0 with SceneBuilder, runs the loop on the stand-ins,
// reads the player's actions as lines (stdin, or a file named as the argument) and prints the log and label changes.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const int FramesPerAction = 3;

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		int port;
		if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port)) port = 8765;
		ServerManager.DOMAIN = "http://127.0.0.1:" + port + "/";
		try { StubServer.Start(port, Path.Combine(AppContext.BaseDirectory, "server-settings.json")); }
		catch (Exception e) { Player.Log("[Start] the server stand-in could not start on port " + port + ": " + e.Message); }
		Boot();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Player.IsQuitting && (line = input.ReadLine()) != null)
			Act(line.Trim());
		Player.Quit();
		StubServer.Stop();
		return 0;
	}

	// Builds scene 0 on the stand-in, as the player does at launch (the tests start the game the same way).
	public static void Boot()
	{
		Player.Log("[Start] data folder " + Application.persistentDataPath + ", server " + ServerManager.DOMAIN);
		UILabel.onTextChanged = label => Player.Log("[Label] " + PathOf(label.transform) + ": " + label.text);
		Player.SceneBuilder = SceneBuilder.Build;
		Player.LoadScene(0);
	}

	// One action: wait, press, move, release, key, click or quit.
	public static void Act(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Player.Log("[Input] " + line);
		float x, y;
		switch (w[0])
		{
			case "wait":
				float s;
				if (w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Player.Run(s);
				else Player.Log("[Input] wait needs seconds");
				return;
			case "press":
				if (w.Length == 3 && Num(w[1], out x) && Num(w[2], out y)) Player.SetMouse(new Vector3(x, y, 0));
				else
				{
					GameObject go = GameObject.Find(line.Substring(line.IndexOf(' ') + 1).Trim());
					if (go == null || Camera.main == null) { Player.Log("[Input] nothing to press: " + line); return; }
					Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
					Player.SetMouse(new Vector3(p.x, p.y, 0));
				}
				Player.SetMouseButton(true);
				break;
			case "move":
				if (w.Length == 3 && Num(w[1], out x) && Num(w[2], out y)) Player.SetMouse(new Vector3(x, y, 0));
				else { Player.Log("[Input] move needs x y"); return; }
				break;
			case "release":
				Player.SetMouseButton(false);
				break;
			case "key":
				KeyCode key;
				if (w.Length > 1 && Enum.TryParse(w[1], true, out key)) Player.PressKey(key);
				else { Player.Log("[Input] unknown key: " + line); return; }
				break;
			case "click":
				if (w.Length != 3 || !Click(w[1], w[2])) { Player.Log("[Input] no shown button for " + line); return; }
				break;
			case "quit":
				Player.Quit();
				return;
			default:
				Player.Log("[Input] unknown action: " + line);
				return;
		}
		for (int i = 0; i < FramesPerAction && !Player.IsQuitting; i++) Player.Frame();
	}

	// The shown NGUI button (under the UI root) whose onClick names that method on a component of the object with that name;
	// `name#n` is the n-th such button (from 1).
	static bool Click(string objectName, string method)
	{
		GameObject root = GameObject.Find(SceneBuilder.UIRootName);
		if (root == null) return false;
		int n, hash = objectName.LastIndexOf('#');
		if (hash < 0 || !int.TryParse(objectName.Substring(hash + 1), out n)) n = 1;
		else objectName = objectName.Substring(0, hash);
		foreach (UIButton b in root.GetComponentsInChildren<UIButton>())
			foreach (EventDelegate d in b.onClick)
				if (d != null && d.target != null && d.methodName == method && d.target.gameObject.name == objectName && --n == 0)
				{
					// As the engine does for a message, an exception out of the handler is logged and the loop goes on.
					try { b.Click(); }
					catch (Exception e) { Player.Log("[Exception] " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace); }
					return true;
				}
		return false;
	}

	static bool Num(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
		return path;
	}
}
