// Stand-in for the UnbiasedTime plug-in, plain: Now() is the player's clock (UnityEngine.Player.Now).
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour {
	static UnbiasedTime _instance;

	// Created on first use on an object kept across scene loads, like the plug-in.
	public static UnbiasedTime Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("UnbiasedTimeManager");
				_instance = go.AddComponent<UnbiasedTime>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	public DateTime Now() { return Player.Now; }
}
