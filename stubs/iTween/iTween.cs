// Stand-in for iTween, plain: MoveTo and ValueTo run over the simulated clock as a component on the target, then send oncomplete by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool move, local, realTime, done;
	Vector3 from, to;
	float valueFrom, valueTo, time, elapsed, lastRealTime;
	string ease, onUpdate, onComplete;
	GameObject onUpdateTarget, onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Keys: position, x, y, z, islocal, time, easetype, ignoretimescale, oncomplete, oncompletetarget.
	// A new MoveTo on the object replaces the one running.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = Keys(args);
		foreach (iTween old in target.transform.GetComponents<iTween>())
		{
			if (!old.move) continue;
			old.done = true;
			Destroy(old);
		}
		iTween tw = Launch(target, args);
		tw.move = true;
		tw.local = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		tw.from = tw.local ? target.transform.localPosition : target.transform.position;
		Vector3 to = args.ContainsKey("position") ? (Vector3)args["position"] : tw.from;
		if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
		tw.to = to;
	}

	// Keys: from, to, onupdate (sent the value each step), onupdatetarget, and MoveTo's time/ease/callback keys.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = Keys(args);
		iTween tw = Launch(target, args);
		tw.valueFrom = Convert.ToSingle(args["from"]);
		tw.valueTo = Convert.ToSingle(args["to"]);
		tw.onUpdate = args["onupdate"] as string;
		tw.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
	}

	static Hashtable Keys(Hashtable args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) h[e.Key] = e.Value;
		return h;
	}

	static iTween Launch(GameObject target, Hashtable args)
	{
		iTween tw = target.AddComponent<iTween>();
		tw.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tw.ease = args.ContainsKey("easetype") ? args["easetype"].ToString().ToLowerInvariant() : "easeoutexpo";
		tw.realTime = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
		tw.onComplete = args["oncomplete"] as string;
		tw.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		tw.lastRealTime = Time.unscaledTime;
		return tw;
	}

	void Update()
	{
		if (done) return;
		float now = Time.unscaledTime;
		elapsed += realTime ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		float t = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		float k = t >= 1f ? 1f : Ease(ease, t);
		if (move)
		{
			Vector3 p = from + (to - from) * k;
			if (local) transform.localPosition = p;
			else transform.position = p;
		}
		else Send(onUpdateTarget, onUpdate, valueFrom + (valueTo - valueFrom) * k);
		if (t < 1f) return;
		done = true;
		Destroy(this);
		Send(onCompleteTarget, onComplete, null);
	}

	// iTween's curves for a 0..1 progress (easeOutExpo is its default).
	static float Ease(string name, float t)
	{
		switch (name)
		{
			case "linear": return t;
			case "easeoutelastic": return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
			default: return (float)(1 - Math.Pow(2, -10 * t));
		}
	}

	// By name on go; no receiver (UIEvent's "dummy") is no error.
	static void Send(GameObject go, string method, object value)
	{
		if (go != null && !string.IsNullOrEmpty(method)) go.SendMessage(method, value);
	}
}
