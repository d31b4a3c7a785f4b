// Stand-in for Unity's presentation components (Animation, Animator, AudioSource, renderers, ParticleSystem, TextMesh)
// and their assets, plain: they hold their state (clip playing, parameters, text, colour) and draw or sound nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Settable here so the host can give its clips a length.
		public float length { get; set; }
	}

	// A clip's play state; time runs with the scaled clock and the state stops after the clip's length.
	[Serializable]
	public class AnimationState
	{
		internal string stateName;
		internal AnimationClip clip;
		bool on;
		double start;
		float held;
		public string name { get { return stateName; } }
		public float length { get { return clip != null ? clip.length : 0; } }
		void Check() { if (on && Time.t - start >= length) { on = false; held = 0; } }
		public bool enabled
		{
			get { Check(); return on; }
			set { Check(); if (value && !on) start = Time.t - held; else if (!value && on) held = time; on = value; }
		}
		public float time
		{
			get { Check(); return on ? (float)(Time.t - start) : held; }
			set { held = value; start = Time.t - value; }
		}
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState(); s.stateName = newName; states.Add(s); }
			s.clip = clip;
			if (this.clip == null) this.clip = clip;
		}
		public AnimationState this[string name] { get { foreach (AnimationState s in states) if (s.name == name) return s; return null; } }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool Play()
		{
			foreach (AnimationState s in states) if (s.clip != null && s.clip == clip) return Play(s.name);
			return false;
		}
		// Stops the others; a clip already playing goes on; false when there is no such clip.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			if (!s.enabled) { s.time = 0; s.enabled = true; }
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class Animator : Behaviour
	{
		internal Dictionary<string, int> ints = new Dictionary<string, int>();
		internal HashSet<string> triggers = new HashSet<string>();
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public struct ParticleCollisionEvent
	{
		internal Vector3 at;
		public Vector3 intersection { get { return at; } }
	}

	// Emits nothing visible and simulates no particle collisions, so there are never collision events.
	public class ParticleSystem : Component
	{
		internal int emitted;
		public void Emit(int count) { emitted += count; }
		public int GetSafeCollisionEventSize() { return 0; }
		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}
