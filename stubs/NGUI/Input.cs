// Stand-in for NGUI's input (UICamera, UIButton, EventDelegate), plain: no touches are read; the host clicks objects and buttons.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// The camera of the first enabled UICamera, else Camera.main.
	public static Camera mainCamera
	{
		get
		{
			list.RemoveAll(c => c == null);
			foreach (UICamera c in list)
			{
				Camera cam = c.GetComponent<Camera>();
				if (cam != null) return cam;
			}
			return Camera.main;
		}
	}

	// Every touch goes through the one UI camera, so the current one is the main one.
	public static Camera currentCamera { get { return mainCamera; } }

	// Host API (not NGUI's): a tap on go, as UICamera sends it: "OnClick" to go (a UIButton there runs its onClick).
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage("OnClick");
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		Click();
	}

	// Host API (not NGUI's): runs onClick as a tap on the button does.
	public void Click()
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	// Calls target's parameterless method methodName (public or private, most-derived first).
	public bool Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
			if (m == null) continue;
			try { m.Invoke(target, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}
