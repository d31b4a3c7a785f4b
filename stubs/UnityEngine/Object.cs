// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour), plain:
// hierarchy, activity, messages by reflection, destroy at end of frame, Instantiate by copying fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }
		internal virtual bool IsDead { get { return destroyed; } }
		internal Object CloneRaw() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.IsDead;
			if ((object)b == null) return a.IsDead;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.IsDead; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && IsDead); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Player.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.t + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if ((object)g == null && target is Component) g = ((Component)target).go;
			// Marks the whole root hierarchy as kept even when given a child object or its
			// component, whereas Unity keeps only root objects and warns for others.
			if ((object)g != null) g.transform.root.go.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			if (type == typeof(GameObject))
				foreach (GameObject g in Scene.objects) if (!g.IsDead && g.activeInHierarchy) return g;
			foreach (Component c in Scene.comps)
				if (type.IsInstanceOfType(c) && !c.IsDead && c.go.activeInHierarchy) return c;
			return null;
		}
		public static Object Instantiate(Object original) { return Scene.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Clone(original, true, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, asset, keep, dying;
		readonly Transform tf;
		/// <summary>
		/// Any string is accepted and CompareTag just compares strings; Unity throws when assigning
		/// a tag not defined in the project and logs an error when CompareTag is given one.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			asset = Scene.assetMode > 0;
			tf = new Transform();
			Scene.Attach(this, tf);
			if (!asset) Scene.objects.Add(this);
		}
		public GameObject() : this("New Game Object") { }
		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		internal bool activeChain { get { return self && (tf.p == null || tf.p.go.activeChain); } }
		public bool activeInHierarchy { get { return !asset && !destroyed && activeChain; } }
		public void SetActive(bool value)
		{
			if (value == self) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Scene.Propagate(this);
		}
		public bool CompareTag(string t) { return tag == t; }
		public T AddComponent<T>() where T : Component { return (T)Scene.Add(this, typeof(T)); }
		public Component AddComponent(Type type) { return Scene.Add(this, type); }
		public T GetComponent<T>() { foreach (Component c in comps) { object o = c; if (o is T) return (T)o; } return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); Collect(l, false); return l.ToArray(); }
		public T GetComponentInChildren<T>() { List<T> l = new List<T>(); Collect(l, true); return l.Count > 0 ? l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { List<T> l = new List<T>(); Collect(l, true); return l.ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = tf; t != null; t = t.p) if (t.go.activeChain) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		void Collect<T>(List<T> l, bool deep)
		{
			if (deep && !activeChain) return;
			foreach (Component c in comps) { object o = c; if (o is T) l.Add((T)o); }
			if (deep) foreach (Transform k in tf.kids) k.go.Collect(l, true);
		}
		// Calls the method on every MonoBehaviour of the object that has it (no error when none has).
		public void SendMessage(string methodName, object value = null)
		{
			// Unity's SendMessage by default logs an error when no component has the method.
			foreach (Component c in comps.ToArray()) if (!c.IsDead) Scene.Send(c, methodName, value);
		}
		// Active objects only; a name, or a path "a/b" ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject g in Scene.objects)
			{
				if (g.IsDead || !g.activeInHierarchy) continue;
				Transform t = g.tf;
				int i = parts.Length - 1;
				for (; i >= 0 && parts[i].Length > 0; i--, t = t.p)
					if (t == null || t.name != parts[i]) break;
				if (i < 0 || (i == 0 && parts[0].Length == 0 && t == null)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live, started;
		internal override bool IsDead { get { return destroyed || (object)go == null || go.destroyed; } }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { if (on == value) return; on = value; Scene.Refresh(this); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != methodName || n > 1 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					if (IsDead || !go.activeInHierarchy) return Player.StartRoutine(this, null, methodName);
					return Player.StartRoutine(this, (IEnumerator)m.Invoke(this, n == 0 ? null : new object[] { value }), methodName);
				}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(IEnumerator routine) { Player.StopRoutines(this, c => c.root == routine); }
		public void StopCoroutine(string methodName) { Player.StopRoutines(this, c => c.method == methodName); }
		public void StopCoroutine(Coroutine routine) { Player.StopRoutines(this, c => c == routine); }
		public void StopAllCoroutines() { Player.StopRoutines(this, c => true); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();
		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.p != null) t = t.p; return t; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, v);
			return p == null ? q : p.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 q = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		// A name or a path "a/b" below this transform; inactive children too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform k in t.kids) if (k.name == part) { next = k; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, p)) return;
			for (Transform t = parent; t != null; t = t.p) if (t == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (p != null) p.kids.Remove(this);
			p = parent;
			if (p != null) p.kids.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			if (was != go.activeInHierarchy) Scene.Propagate(go);
		}
	}

	// The engine's bookkeeping: scene objects, messages, destroy and clone.
	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static int assetMode;
		internal static bool holding;
		static readonly Dictionary<Type, Dictionary<string, KeyValuePair<MethodInfo, int>>> messages = new Dictionary<Type, Dictionary<string, KeyValuePair<MethodInfo, int>>>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly object Skip = new object();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Attach(GameObject g, Component c)
		{
			c.go = g;
			g.comps.Add(c);
			if (!g.asset) comps.Add(c);
		}

		internal static Component Add(GameObject g, Type t)
		{
			if (t == typeof(Transform)) return g.transform;
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("Can't add component of type " + t);
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (g.GetComponent(r.m_Type0) == null) Add(g, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(g, c);
			// Unity never creates objects to fill a new component's empty references; here each
			// null serialized GameObject, Transform or engine-component field gets a fresh child
			// object named after the field.
			if (c is MonoBehaviour && t.Assembly != typeof(Component).Assembly) Placeholders(c);
			Refresh(c);
			return c;
		}

		// Serialized fields still null get what the scene would hold: a child object, "", an empty list...
		static void Placeholders(Component c)
		{
			for (Type t = c.GetType(); !Stop(t); t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (ft == typeof(GameObject)) v = Child(c, f.Name);
					else if (ft == typeof(Transform)) v = Child(c, f.Name).transform;
					else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Component).Assembly && !ft.IsAbstract
						&& ft != typeof(MonoBehaviour) && ft != typeof(Behaviour) && ft != typeof(Component)) v = Add(Child(c, f.Name), ft);
					else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.IsDefined(typeof(SerializableAttribute), false) && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
						v = Activator.CreateInstance(ft);
					if (v != null) f.SetValue(c, v);
				}
		}
		static GameObject Child(Component c, string n)
		{
			if (c.go.asset) assetMode++;
			try { GameObject g = new GameObject(n); g.transform.SetParent(c.transform, false); return g; }
			finally { if (c.go.asset) assetMode--; }
		}

		static bool Stop(Type t) { return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object); }
		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] f;
			if (!fields.TryGetValue(t, out f)) fields[t] = f = t.GetFields(All);
			return f;
		}

		// Awake on first activation, then OnEnable / OnDisable as the component goes live or not.
		internal static void Refresh(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || holding || c.IsDead || c.go.asset) return;
			if (!c.awoken)
			{
				if (!c.go.activeInHierarchy) return;
				c.awoken = true;
				Send(c, "Awake");
			}
			bool on = !c.IsDead && c.go.activeInHierarchy && b.on;
			if (on && !c.live) { c.live = true; Send(c, "OnEnable"); }
			else if (!on && c.live) { c.live = false; Send(c, "OnDisable"); }
		}

		// The object's activity in the hierarchy changed: tell its components and those of its active children.
		internal static void Propagate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				Refresh(c);
				if (!g.activeInHierarchy && c is MonoBehaviour) Player.StopRoutines((MonoBehaviour)c, r => true);
			}
			foreach (Transform k in g.transform.kids.ToArray()) if (k.go.self) Propagate(k.go);
		}

		// The most-derived declaration with at most one parameter, private too; cached per type.
		static KeyValuePair<MethodInfo, int> Method(Type type, string name)
		{
			Dictionary<string, KeyValuePair<MethodInfo, int>> d;
			if (!messages.TryGetValue(type, out d)) messages[type] = d = new Dictionary<string, KeyValuePair<MethodInfo, int>>();
			KeyValuePair<MethodInfo, int> m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type t = type; m.Key == null && !Stop(t); t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(All))
					if (x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition) { m = new KeyValuePair<MethodInfo, int>(x, x.GetParameters().Length); break; }
			return d[name] = m;
		}

		// Calls a message on a MonoBehaviour if it has it; an IEnumerator result runs as a coroutine.
		internal static void Send(Component c, string name, object arg = null)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			KeyValuePair<MethodInfo, int> m = Method(c.GetType(), name);
			if (m.Key == null) return;
			try
			{
				object r = m.Key.Invoke(c, m.Value == 0 ? null : new object[] { arg });
				if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Player.LogException(e.InnerException ?? e); }
			catch (Exception e) { Player.LogException(e); }
		}

		internal static void DestroyNow(Object o)
		{
			GameObject g = o as GameObject;
			Component c = o as Component;
			if ((object)g != null)
			{
				if (g.dying) return;
				Kill(g);
				if (g.transform.p != null) g.transform.p.kids.Remove(g.transform);
			}
			else if (c is Transform) Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			else if ((object)c != null)
			{
				if (c.IsDead) return;
				Quiet(c);
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void Kill(GameObject g)
		{
			g.dying = true;
			foreach (Component c in g.comps.ToArray()) Quiet(c);
			foreach (Transform k in g.transform.kids.ToArray()) Kill(k.go);
			foreach (Component c in g.comps) c.destroyed = true;
			g.destroyed = true;
		}
		static void Quiet(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (c.live) { c.live = false; Send(c, "OnDisable"); }
			if (c.awoken) Send(c, "OnDestroy");
			Player.StopRoutines(b, r => true);
		}

		internal static void Purge()
		{
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.IsDead);
		}

		// Instantiate: copies the object with its children and components; references inside point at the copy.
		internal static Object Clone(Object orig, bool place, Vector3 pos, Quaternion rot)
		{
			if ((object)orig == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = orig as GameObject;
			if ((object)src == null && orig is Component) src = ((Component)orig).go;
			if ((object)src == null) { Object o = orig.CloneRaw(); o.name = orig.name + "(Clone)"; return o; }
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> list = new List<Component>();
			GameObject root = Build(src, null, map, list);
			// Every declared field is copied, private and [NonSerialized] ones included; Unity's
			// Instantiate copies only serialized fields, so its other fields keep the values the
			// new instance starts with.
			foreach (Component c in list) if (!(c is Transform)) CopyFields(c, map[c], c.GetType(), map);
			root.name = src.name + "(Clone)";
			root.transform.position = place ? pos : src.transform.position;
			root.transform.rotation = place ? rot : src.transform.rotation;
			foreach (Component c in list) Refresh((Component)map[c]);
			return (Object)map[orig];
		}
		static GameObject Build(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> list)
		{
			GameObject g = new GameObject(s.name);
			g.tag = s.tag;
			g.layer = s.layer;
			g.self = s.self;
			Transform t = g.transform, st = s.transform;
			map[s] = g;
			map[st] = t;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (parent != null) { t.p = parent; parent.kids.Add(t); }
			foreach (Component c in s.comps)
			{
				list.Add(c);
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				map[c] = n;
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
			}
			foreach (Transform k in st.kids) Build(k.go, t, map, list);
			return g;
		}
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; !Stop(t); t = t.BaseType)
				foreach (FieldInfo f in Fields(t))
				{
					object v = Copy(f.GetValue(src), map);
					if (v != Skip) f.SetValue(dst, v);
				}
		}
		// Objects inside the copied hierarchy map to their copies; arrays, lists and [Serializable] classes are copied;
		// delegates and other classes keep the copy's own value.
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object m;
			if (map.TryGetValue(v, out m)) return m;
			if (v is Object) return v;
			if (v is Delegate) return Skip;
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = b;
				for (int i = 0; i < a.Length; i++) b.SetValue(Elem(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object x in (IList)v) n.Add(Elem(x, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in Fields(b)) { object x = Copy(f.GetValue(v), map); f.SetValue(n, x == Skip ? f.GetValue(v) : x); }
				return n;
			}
			return Skip;
		}
		static object Elem(object x, Dictionary<object, object> map) { object c = Copy(x, map); return c == Skip ? x : c; }
	}
}
