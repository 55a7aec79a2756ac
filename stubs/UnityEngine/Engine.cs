// A stand-in for the Unity engine (not the engine): Engine is the host's handle on it, the one type
// beside the engine's API. It holds the scene, runs the frame loop and the script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

// The host and the tests read the scene (Engine.objects) and what the GUI drew.
[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>Builds scene n into the emptied scene (the host's scene builder).</summary>
		public static Action<int> Builder;

		/// <summary>What Debug.Log, LogWarning, LogError and print wrote; errors start with "Error: ", warnings with "Warning: ".</summary>
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Pending> coroutines = new List<Pending>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool makingPrefab;
		internal static int deferAwake;
		static int levelToLoad = -1;
		/// <summary>How many scenes LoadScene has built (the host sees a new scene by it).</summary>
		internal static int sceneLoads;

		/// <summary>All scene objects, inactive ones too, in the order they were made.</summary>
		internal static List<GameObject> objects { get { return all.Where(g => g.InScene).ToList(); } }

		internal sealed class Pending
		{
			public readonly MonoBehaviour owner;
			public readonly string method;
			public readonly IEnumerator routine;
			public float due;
			public int frame;

			public Pending(MonoBehaviour owner, string method, float due) { this.owner = owner; this.method = method; this.due = due; }
			public Pending(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
		}

		/// <summary>Clears the scene and builds scene n with Awake held back until the builder returns.</summary>
		public static void LoadScene(int n)
		{
			foreach (GameObject g in all.Where(g => g.InScene && g.transform.parent == null).ToList()) DestroyNow(g);
			invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); Physics.Clear();
			levelToLoad = -1;
			Application.loadedLevel = n;
			sceneLoads++;
			deferAwake++;
			try { Builder(n); }
			finally { deferAwake--; }
			foreach (GameObject g in objects.Where(g => g.transform.parent == null)) AwakeTree(g);
		}

		/// <summary>A new object kept out of the scene that Resources.Load(path) returns; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject old)) DestroyNow(old);
			makingPrefab = true;
			try { return prefabs[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1)); }
			finally { makingPrefab = false; }
		}

		internal static GameObject FindPrefab(string path) { return prefabs.TryGetValue(path, out GameObject g) ? g : null; }

		internal static void RequestLevel(int n) { levelToLoad = n; }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>One frame: Start, Update, due Invokes and coroutines, triggers, LateUpdate, OnGUI, then
		/// the end-of-frame Destroy and level load.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			// Start again for what a Start made, until every live component has started.
			List<Component> live = Live();
			for (List<Component> waiting; (waiting = live.Where(c => !c.started && Runs(c)).ToList()).Count > 0; live = Live())
				foreach (Component c in waiting)
					if (!c.started && Runs(c)) { c.started = true; Call(c, "Start"); }
			Physics.Step();
			Message(live, "Update");
			foreach (Pending p in invokes.Where(p => Due(p.due)).ToList())
			{
				invokes.Remove(p);
				if (!p.owner.Dead) CallNamed(p.owner, p.method);
			}
			foreach (Pending p in coroutines.Where(p => Due(p.due) && p.frame < Time.frameCount).ToList())
				if (coroutines.Remove(p) && !p.owner.Dead && p.owner.go.activeInHierarchy) Step(p);
			Physics.Triggers();
			Message(Live(), "LateUpdate");
			GUI.labels.Clear();
			Message(Live(), "OnGUI");
			foreach (var d in destroyQueue.Where(d => Due(d.Item2)).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Item1);
			}
			if (levelToLoad >= 0) LoadScene(levelToLoad);
		}

		// Game time adds up 0.02 s steps in floats: a time due within a small margin is due.
		static bool Due(float time) { return time <= Time.time + 1e-4f; }

		static List<Component> Live()
		{
			return all.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components).Where(c => c.awoken).ToList();
		}

		// Update, LateUpdate and OnGUI: only for components that have had their Start.
		static void Message(List<Component> live, string message)
		{
			foreach (Component c in live)
			{
				MethodInfo m = Find(c.GetType(), message, 0);
				if (m != null && c.started && Runs(c)) Invoke(c, m, new object[0]);
			}
		}

		static bool Runs(Component c) { return !c.Dead && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled); }

		internal static void Awake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Call(c, "Awake");
		}

		/// <summary>Awake for every component of the object and its active children not yet awake.</summary>
		internal static void AwakeTree(GameObject root)
		{
			if (deferAwake == 0 && root.InScene) foreach (Component c in root.Tree(false).SelectMany(g => g.components).ToList()) if (!c.Dead && c.go.activeInHierarchy) Awake(c);
		}

		internal static List<Component> ActiveComponents(GameObject root) { return root.Tree(false).SelectMany(g => g.components).Where(c => c.awoken).ToList(); }

		/// <summary>A behaviour turned off (or its object made inactive): OnDisable; an inactive object's coroutines stop.</summary>
		internal static void Disabled(Component c, bool objectOff)
		{
			if (objectOff) coroutines.RemoveAll(p => p.owner == c);
			if (!objectOff || !(c is Behaviour b) || b.enabled) Call(c, "OnDisable");
		}

		static void DestroyNow(Object o)
		{
			if (o.Dead) return;
			if (o is GameObject g)
			{
				List<Component> leaving = g.activeInHierarchy ? ActiveComponents(g) : new List<Component>();
				foreach (Component c in leaving) Disabled(c, true);
				foreach (GameObject x in g.Tree(true).ToList())
				{
					foreach (Component c in x.components) if (c.awoken) Call(c, "OnDestroy");
					foreach (Component c in x.components) Forget(c);
					x.destroyed = true;
					all.Remove(x);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c.awoken && c.go.activeInHierarchy) Disabled(c, true);
				if (c.awoken) Call(c, "OnDestroy");
				Forget(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			invokes.RemoveAll(p => p.owner == c);
			coroutines.RemoveAll(p => p.owner == c);
		}

		// Script messages: found by reflection, public or not, the most derived declaration, called once.
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
			return methods[key] = found;
		}

		internal static bool IsNamed(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		internal static void Call(Component c, string message, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), message, args.Length);
			if (m != null) Invoke(c, m, args);
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
		}

		/// <summary>Logs an exception a script threw, as the engine does, and goes on.</summary>
		internal static void Report(Exception e)
		{
			string where = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		static void CallNamed(MonoBehaviour c, string method)
		{
			MethodInfo m = Find(c.GetType(), method, 0);
			if (m == null) Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + method + " couldn't be called.");
			else Invoke(c, m, new object[0]);
		}

		/// <summary>Calls the method on every component of an active object, with the value when it takes one.</summary>
		internal static void SendMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy)
				foreach (Component c in g.components.ToList())
				{
					if (c.Dead) continue;
					MethodInfo one = Find(c.GetType(), name, 1), none = Find(c.GetType(), name, 0);
					MethodInfo m = hasValue && one != null ? one : none ?? one;
					if (m == null) continue;
					received = true;
					Invoke(c, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Step(new Pending(owner, routine));
			return new Coroutine();
		}

		static void Step(Pending p)
		{
			bool more;
			try { more = p.routine.MoveNext(); }
			catch (Exception e) { Report(e); return; }
			if (!more) return;
			p.due = p.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			p.frame = Time.frameCount;
			coroutines.Add(p);
		}
	}
}
