// Stand-in for the Unity player loop: scene registry and loading, the frame loop (Awake, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDestroy, found by name), Instantiate, Destroy at the
// end of the frame, and the queue that delivers SDK answers on a later frame. Driven by the Player
// and the tests; not part of the engine's public surface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<string> log = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> buildOrder = new List<string>();
		static readonly List<Action> later = new List<Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int defer;
		static long awakeCount;
		static string pendingScene;
		internal static string loadedScene;

		internal static void Print(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		// ---- scenes ----
		internal static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) { buildOrder.Add(name); }
			scenes[name] = build;
		}

		internal static void RequestLoad(string name)
		{
			if (name == null || !scenes.ContainsKey(name))
			{
				Print("error: scene '" + name + "' is not in the build");
				return;
			}
			pendingScene = name;
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= buildOrder.Count) { Print("error: no scene at build index " + index); return; }
			pendingScene = buildOrder[index];
		}

		internal static string SceneAt(int index) { return buildOrder[index]; }

		internal static void Load(string name)
		{
			RequestLoad(name);
			if (pendingScene == name) { LoadPending(); }
		}

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.keep) { destroyQueue.Add(go); }
			}
			ProcessDestroy();
			loadedScene = name;
			Print("scene loaded: " + name);
			Build(scenes[name]);
		}

		// Runs a builder with Awake held back, then wakes what it made, as a scene load does.
		internal static void Build(Action build)
		{
			defer++;
			try { build(); }
			finally { defer--; }
			foreach (GameObject go in roots.ToArray()) { Activate(go); }
		}

		// ---- lifecycle ----
		static bool InScene(GameObject go)
		{
			Transform root = go.transform.root;
			return !go.destroyed && !root.gameObject.asset && roots.Contains(root.gameObject);
		}

		internal static void Activate(GameObject go)
		{
			if (defer > 0 || !InScene(go) || !go.activeInHierarchy) { return; }
			ActivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) { return; }
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed || !go.activeInHierarchy) { continue; }
				if (!b.awoken) { b.awoken = true; b.awakeOrder = ++awakeCount; Call(b, "Awake"); }
				if (b.enabled && !b.onEnabled && !b.destroyed && go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { ActivateTree(child.gameObject); }
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { DeactivateTree(child.gameObject); }
		}

		internal static void RefreshActive(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) { Activate(go); }
			else if (was && !now) { DeactivateTree(go); }
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			if (!b.awoken || !b.gameObject.activeInHierarchy) { return; }
			if (b.enabled && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
			else if (!b.enabled && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
		}

		static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) { return m; }
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length == argc) { m = mi; break; }
				}
			}
			methods[key] = m;
			return m;
		}

		// Calls a method found by name; an exception is printed with its stack and play goes on.
		internal static void Call(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour)) { return; }
			MethodInfo m = Find(c.GetType(), name, args.Length);
			if (m == null) { return; }
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e)
			{
				List<string> lines = new List<string>();
				foreach (string l in e.InnerException.ToString().Split('\n'))
				{
					string t = l.TrimStart();
					if (!t.StartsWith("at System.") && !t.StartsWith("at Microsoft.") && !t.StartsWith("at Interop.") && !t.StartsWith("at InvokeStub")) { lines.Add(l.TrimEnd()); }
				}
				Print("exception in " + c.GetType().Name + "." + name + ": " + string.Join("\n", lines));
			}
		}

		// ---- queries ----
		static void Collect(GameObject go, List<Component> list)
		{
			if (!go.activeSelf || go.destroyed) { return; }
			foreach (Component c in go.components) { if (!c.destroyed) { list.Add(c); } }
			foreach (Transform child in go.transform.children) { Collect(child.gameObject, list); }
		}

		internal static List<Component> Live()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in roots.ToArray()) { Collect(go, list); }
			return list;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Component c in Live())
			{
				if (type.IsInstanceOfType(c)) { found.Add(c); }
				else if (type == typeof(GameObject) && c is Transform) { found.Add(c.gameObject); }
			}
			return found;
		}

		internal static GameObject FindByName(string name)
		{
			foreach (Component c in Live())
			{
				if (c is Transform && c.gameObject.name == name) { return c.gameObject; }
			}
			return null;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject clone;
			defer++;
			try
			{
				clone = CloneTree(src, null, map, sources);
				clone.name = src.name + "(Clone)";
				// A clone of an asset is made active even when the asset itself is inactive, while
				// Unity's clone keeps the asset's active state.
				if (src.asset) { clone.activeSelf = true; }
				Func<object, object> remap = null;
				remap = v => Remap(v, map, remap);
				foreach (Component s in sources) { s.CopyTo((Component)map[s], remap); }
				if (pos.HasValue) { clone.transform.position = pos.Value; clone.transform.rotation = rot.Value; }
			}
			finally { defer--; }
			Activate(clone);
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			map[src] = go;
			if (parent != null) { go.transform.SetParent(parent, false); }
			Transform t = go.transform;
			t.localPos = src.transform.localPos;
			t.localRot = src.transform.localRot;
			t.localScl = src.transform.localScl;
			map[src.transform] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) { continue; }
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.children) { CloneTree(child.gameObject, t, map, sources); }
			return go;
		}

		static object Remap(object v, Dictionary<object, object> map, Func<object, object> remap)
		{
			if (v == null || v is string || v.GetType().IsValueType) { return v; }
			object r;
			if (map.TryGetValue(v, out r)) { return r; }
			Array a = v as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { copy.SetValue(remap(a.GetValue(i)), i); }
				return copy;
			}
			IList list = v as IList;
			if (list != null && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) { copy.Add(remap(e)); }
				return copy;
			}
			return v;
		}

		// ---- destroy ----
		internal static void ProcessDestroy()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					GameObject go = o as GameObject;
					if (go != null) { DestroyObject(go); }
					else if (o is Component) { DestroyComponent((Component)o); }
					else { o.destroyed = true; }
				}
			}
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed) { return; }
			foreach (Component c in go.components.ToArray()) { DestroyComponent(c); }
			foreach (Transform child in go.transform.children.ToArray()) { DestroyObject(child.gameObject); }
			Transform parent = go.transform.parent;
			if (parent != null) { parent.children.Remove(go.transform); }
			roots.Remove(go);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) { return; }
			Behaviour b = c as Behaviour;
			if (b != null && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
			if (b != null && b.awoken) { Call(b, "OnDestroy"); }
			c.destroyed = true;
			if (!(c is Transform)) { c.gameObject.components.Remove(c); }
		}

		// ---- frame loop ----
		internal static void Later(Action answer) { later.Add(answer); }

		static void Pass(string name)
		{
			foreach (Component c in Live())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) { Call(mb, name); }
			}
		}

		internal static void Frame()
		{
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			Action[] answers = later.ToArray();
			later.Clear();
			foreach (Action a in answers) { a(); }

			// Start runs in the order the scripts woke, before their first Update.
			for (bool any = true; any; )
			{
				List<MonoBehaviour> pending = new List<MonoBehaviour>();
				foreach (Component c in Live())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy) { pending.Add(mb); }
				}
				pending.Sort((a, b) => a.awakeOrder.CompareTo(b.awakeOrder));
				any = pending.Count > 0;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.destroyed || mb.started) { continue; }
					mb.started = true;
					Call(mb, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, while Unity runs it on a fixed
			// timestep, which can be zero or several times in one frame.
			Pass("FixedUpdate");
			Pass("Update");
			foreach (Component c in Live())
			{
				Animation anim = c as Animation;
				if (anim != null && anim.enabled) { anim.Advance(Time.deltaTime); }
				Animator animator = c as Animator;
				if (animator != null && animator.enabled) { animator.Advance(Time.deltaTime); }
			}
			Pass("LateUpdate");

			// OnGUI only gets a mouse pass on a press or release frame and then a Repaint pass.
			// Unity also sends a Layout event before each of these, and this stub never does.
			if (Input.down || Input.up)
			{
				GUI.Begin(Input.down ? EventType.MouseDown : EventType.MouseUp);
				Pass("OnGUI");
			}
			GUI.Begin(EventType.Repaint);
			Pass("OnGUI");
			GUI.End();

			ProcessDestroy();
			if (pendingScene != null) { LoadPending(); }
		}

		// Clears all engine and stand-in state, as a fresh start of the player does (tests).
		internal static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) { destroyQueue.Add(go); }
			ProcessDestroy();
			later.Clear();
			log.Clear();
			pendingScene = null;
			loadedScene = null;
			Time.time = 0f;
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.cache = null;
			Prime31.GoogleIAB.owned.Clear();
			Advertisements.Advertisement.nextResult = Advertisements.ShowResult.Skipped;
			MelletiaBannerView.visible = true;
		}
	}
}
