using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Prime31;
using UnityEngine;

// Starts the game for a test as the start (example/) does: a data folder of its own, the server stand-in
// on a loopback port, scene 0 from the example's SceneBuilder, then the start's own input actions.
public static class GameHarness
{
	static int port;

	// A free loopback port, so that test runs side by side don't meet.
	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int p = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A fresh launch in the same process over the given (or a new) data folder.
	public static string Boot(string dataFolder = null)
	{
		dataFolder = dataFolder ?? NewDataFolder();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
		Player.Reset();
		ResetStatics();
		Player.LogSink = null;
		IAP.ResetForTests();
		PlayGameServices.ResetForTests();
		Chartboost.ResetForTests();
		UnityEngine.Advertisements.Advertisement.ResetForTests();
		if (port == 0) { port = FreePort(); StubServer.Start(port, Path.Combine(AppContext.BaseDirectory, "server-settings.json")); }
		ServerManager.DOMAIN = "http://127.0.0.1:" + port + "/";
		Program.Boot();
		return dataFolder;
	}

	public static void Act(params string[] lines)
	{
		foreach (string line in lines) Program.Act(line);
	}

	// Whether the object at that path is in the scene and active.
	public static bool Shown(string path) { return GameObject.Find(path) != null; }

	public static string Log { get { return string.Join("\n", Player.LogLines); } }

	public static string[] Exceptions { get { return Player.LogLines.Where(l => l.StartsWith("[Exception]")).ToArray(); } }

	// The last text a label whose path ends with `pathEnd` showed, from the start's label output.
	public static string Label(string pathEnd)
	{
		string prefix = "[Label] ";
		string line = Player.LogLines.LastOrDefault(l => l.StartsWith(prefix) && l.Substring(0, l.IndexOf(": ") < 0 ? l.Length : l.IndexOf(": ")).EndsWith(pathEnd));
		return line == null ? null : line.Substring(line.IndexOf(": ") + 2);
	}

	// The start as its own process (a real restart: the game's statics are new), fed `input` lines; returns its output.
	// The cloud folder is the data folder's own ("-cloud" beside it) unless one is given.
	public static string RunProgram(string dataFolder, string input, string cloudFolder = null)
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		psi.Environment["GAME_DATA_DIR"] = dataFolder;
		if (cloudFolder != null) psi.Environment["GAME_CLOUD_DIR"] = cloudFolder;
		psi.Environment["GAME_SERVER_PORT"] = FreePort().ToString();
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(input);
			p.StandardInput.Close();
			string err = null;
			var errThread = new Thread(() => err = p.StandardError.ReadToEnd());
			errThread.Start();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			errThread.Join();
			return output + err;
		}
	}

	// The game's statics back to their first values, as a new process has them (the server address stays the loopback one).
	public static void ResetStatics()
	{
		string domain = ServerManager.DOMAIN;
		foreach (Type t in typeof(GameManager).Assembly.GetTypes())
		{
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			DynamicMethod cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = cctor.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			cctor.Invoke(null, null);
		}
		ServerManager.DOMAIN = domain;
	}
}
