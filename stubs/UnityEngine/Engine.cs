// Stand-in for the Unity engine's player loop: scene loading through a registry, component
// life cycle messages found by name, coroutines, deferred destruction and a fixed-step frame loop
// that the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every Step advances time by exactly this much, so each frame lasts 0.02 seconds, unlike
		/// Unity, where deltaTime follows the real time each frame took.
		/// </summary>
		public const float FrameTime = 0.02f;

		/// <summary>Scene builders by name, filled by the project's views.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>Raised every frame after the Starts, before any Update.</summary>
		public static event Action FrameStarted;

		/// <summary>Raised by Reset so other stand-ins can clear their state.</summary>
		public static event Action Resetting;

		public static string ActiveScene = "";
		public static int BuildingAsset;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static int deferring;
		internal static int frame;

		public static void Reset()
		{
			// The last run quits: its objects get OnDisable and OnDestroy, as on quitting the app.
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingScene = null;
			ActiveScene = "";
			frame = 0;
			Time.Reset();
			Debug.History.Clear();
			Application.OpenedURL = null;
			Application.QuitRequested = false;
			TouchScreenKeyboard.Opened = null;
			PlayerPrefs.DeleteAll();
			Random.InitState(1);
			if (Resetting != null) Resetting();
		}

		/// <summary>Builds an asset (a prefab) that takes no part in the frame loop.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			BuildingAsset++;
			try { return build(); }
			finally { BuildingAsset--; }
		}

		public static void LoadScene(string name) { pendingScene = name; }

		public static void Run(float seconds)
		{
			int steps = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < steps; i++) Step();
		}

		public static void Step()
		{
			if (pendingScene != null) LoadPending();
			frame++;
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.awoken && Runs(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			if (FrameStarted != null) FrameStarted();
			if (Time.timeScale > 0f)
			{
				// FixedUpdate and one physics step run exactly once per frame here, while Unity
				// runs them zero or more times a frame to keep to its fixed timestep.
				SendAll("FixedUpdate");
				Physics2D.Simulate(Time.deltaTime);
			}
			SendAll("Update");
			RunCoroutines(false);
			SendAll("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
			{
				if (d.Value <= Time.time)
				{
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
		}

		/// <summary>The OnApplicationPause message the device would send.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && Runs(b)) Send(b, "OnApplicationPause", paused);
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledValue && b.go.activeInHierarchy; }

		static void SendAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Runs(b)) Send(b, message);
		}

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(go);
			Action build;
			if (!Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			ActiveScene = name;
			int first = objects.Count;
			deferring++;
			try { build(); }
			finally { deferring--; }
			foreach (GameObject go in objects.Skip(first).Where(g => g.transform.parent == null && g.activeSelf).ToArray())
				HierarchyActiveChanged(go, true);
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		public static string PathOf(GameObject go)
		{
			Transform parent = go.transform.parent;
			return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
		}

		internal static Component CreateComponent(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) return (Component)ctor.Invoke(null);
			// The engine makes a component without its constructor; the engine's own part still starts.
			Component component = (Component)RuntimeHelpers.GetUninitializedObject(type);
			typeof(MonoBehaviour).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(component, null);
			return component;
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (c.go.isAsset) return;
			if (b != null) behaviours.Add(b);
			if (deferring == 0 && c.go.activeInHierarchy) Wake(c as Behaviour);
		}

		static void Wake(Behaviour b)
		{
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabledValue && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset || deferring > 0) return;
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				if (active) Wake(b);
				else if (b.awoken && b.enabledValue) Send(b, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, active);
		}

		internal static void Send(Behaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			string key = type.FullName + ":" + message;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
				methods[key] = method;
			}
			if (method == null) return;
			try
			{
				// Any message method that returns an IEnumerator is started as a coroutine here,
				// Update included, whereas Unity runs a returned IEnumerator as a coroutine for
				// Start but not for Update, FixedUpdate or LateUpdate.
				IEnumerator routine = method.Invoke(b, args) as IEnumerator;
				if (routine != null) StartCoroutine((MonoBehaviour)b, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.MinValue));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken)
				{
					if (b.enabledValue && c.go.activeInHierarchy) Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
				c.go.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
				return;
			}
			GameObject[] tree = Tree(go).ToArray();
			foreach (GameObject g in tree)
			{
				foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
				{
					if (!b.awoken) continue;
					if (b.enabledValue && g.activeInHierarchy) Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (GameObject g in tree) MarkDestroyed(g);
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			objects.Remove(g);
			coroutines.RemoveAll(c => c.owner.go == g);
		}

		internal static Object Instantiate(Object original)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			deferring++;
			GameObject copy;
			try
			{
				copy = Clone(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			finally { deferring--; }
			if (copy.activeSelf) HierarchyActiveChanged(copy, true);
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			// Unlike Unity's Instantiate, which copies only serialized fields, every instance
			// field is copied here, private and non-serialized ones too; only delegate fields are
			// left at their defaults.
			for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(source), map));
			if (source is Behaviour) ((Behaviour)copy).enabledValue = ((Behaviour)source).enabledValue;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value == null || value is string || value.GetType().IsValueType) return value;
			Type type = value.GetType();
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(Remap(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			if (type.IsSerializable && type.IsClass && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			// Other objects, such as dictionaries and classes in System namespaces, end up shared
			// by the source and the copy rather than duplicated.
			return value;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.go == null || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Add(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame || frame < c.resumeFrame) continue;
				bool ready = true;
				if (c.waitingOn is WaitForSeconds) ready = Time.time >= c.resumeAt;
				else if (c.waitingOn is Coroutine) ready = ((Coroutine)c.waitingOn).done;
				else if (c.waitingOn is WWW) ready = ((WWW)c.waitingOn).isDone;
				if (ready) Advance(c);
			}
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (!moved)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					c.stack.Add((IEnumerator)yielded);
					continue;
				}
				c.waitingOn = yielded;
				c.resumeFrame = frame + 1;
				if (yielded is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
				if (yielded is WaitForEndOfFrame) c.resumeFrame = frame;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}
	}
}
