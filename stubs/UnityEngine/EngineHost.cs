// Not Unity API: the host's side of the engine stand-in. It holds the scene, runs frames and feeds
// input; the example and the tests drive the game only through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int deferDepth, assetDepth;
		static readonly List<Component> pending = new List<Component>();
		internal static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;
		static GameObject mouseTarget;

		/// <summary>Seconds a frame lasts (Time.deltaTime).</summary>
		public static float DeltaTime = 1f / 60f;
		/// <summary>Everything the scripts logged, in order.</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>Also print each log line to standard output.</summary>
		public static bool Echo;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> LoadedLevels = new List<string>();
		public static bool QuitRequested;

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => g).ToList(); } }
		public static string LoadedLevel { get { return LoadedLevels.LastOrDefault(); } }
		public static IList<string> GuiDrawn { get { return GUI.drawn; } }

		/// <summary>Destroys the whole scene and clears time, input, registrations and logs; PlayerPrefs are read again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); pending.Clear();
			deferDepth = assetDepth = 0;
			resources.Clear(); Resources.cache.Clear(); scenes.Clear();
			Logs.Clear(); OpenedUrls.Clear(); LoadedLevels.Clear();
			QuitRequested = false; pendingLevel = null; mouseTarget = null;
			DeltaTime = 1f / 60f;
			Time.Reset(); Input.Reset(); Screen.Reset(); PlayerPrefs.Load();
		}

		/// <summary>Builds objects as a scene load does: their Awake and OnEnable run once the build returns.</summary>
		public static void Scene(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			AwakePending();
		}

		/// <summary>Builds an asset (a prefab) that is not in the scene; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			assetDepth++;
			try { return build(); }
			finally { assetDepth--; }
		}

		/// <summary>Makes Resources.Load(path) return what the factory builds (built once).</summary>
		public static void RegisterResource(string path, Func<Object> factory) { resources[path] = factory; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Loads a registered scene at once, as Application.LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name)
		{
			LoadedLevels.Add(name);
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			Scene(build);
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		public static void Step(int frames = 1) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }

		public static void Run(float seconds) { Step((int)Math.Ceiling(seconds / DeltaTime - 1e-4)); }

		public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void MouseDown(float x, float y) { MouseMove(x, y); Input.pendingDown = true; }
		public static void MouseUp() { Input.pendingUp = true; }

		/// <summary>Presses and releases the left button at a screen point, a frame each.</summary>
		public static void Click(float x, float y) { MouseDown(x, y); Step(); MouseUp(); Step(); }

		/// <summary>Presses at one screen point, moves to another over the given frames, and releases unless told not to.</summary>
		public static void Drag(Vector3 from, Vector3 to, int frames = 10, bool release = true)
		{
			MouseDown(from.x, from.y);
			Step();
			for (int i = 1; i <= frames; i++)
			{
				Vector3 p = Vector3.Lerp(from, to, i / (float)frames);
				MouseMove(p.x, p.y);
				Step();
			}
			if (release) { MouseUp(); Step(); }
		}

		/// <summary>Screen point (pixels, y up) of a world position through the main camera.</summary>
		public static Vector3 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

		public static void KeyDown(KeyCode key) { Input.pendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
		public static void KeyUp(KeyCode key) { Input.pendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, false)); }
		public static void TypeText(string text) { Input.pendingText += text; }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		internal static void Log(string line)
		{
			Logs.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		static void Frame()
		{
			Time.frameCount++;
			// Game time advances by exactly DeltaTime each frame here, unlike Unity, where it
			// follows the real time the frame took, capped by maximumDeltaTime.
			Time.time += DeltaTime;
			Time.deltaTimeField = DeltaTime;
			Input.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			MouseEvents();
			Broadcast("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (!c.done && c.Ready) c.Step();
				if (c.done) coroutines.Remove(c);
			}
			Broadcast("LateUpdate");
			GUI.Frame();
			// OnGUI is broadcast once a frame here, unlike Unity, which calls it at least twice a
			// frame (layout and repaint) and again for each input event.
			Broadcast("OnGUI");
			// Queued destroys run here after OnGUI, at the very end of the frame, unlike Unity,
			// which finishes them after the Update loop but before rendering.
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadScene(level); }
		}

		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = Camera.PickObject(Input.mousePosition);
				if (mouseTarget) mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && mouseTarget) mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && mouseTarget)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				target.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				if (target && Camera.PickObject(Input.mousePosition) == target) target.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		static IEnumerable<Component> Live()
		{
			return objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.ToArray());
		}

		static bool Runs(Component c) { return c && c.isEnabled && c.owner.activeInHierarchy; }

		static void RunStarts()
		{
			for (int round = 0; round < 20; round++)
			{
				Component[] due = Live().Where(c => c.awoken && !c.started && Runs(c)).ToArray();
				if (due.Length == 0) return;
				foreach (Component c in due)
					if (!c.started && Runs(c)) { c.started = true; Messages.Call(c, "Start"); }
			}
		}

		static void Broadcast(string message)
		{
			foreach (Component c in Live().Where(c => Messages.Has(c, message)).ToArray())
				if (c.started && Runs(c)) Messages.Call(c, message);
		}

		internal static void Added(Component c)
		{
			if (c.owner.isAsset) return;
			if (deferDepth > 0) pending.Add(c);
			else if (c.owner.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
			if (c && c.isEnabled && !c.enableNotified && c.owner.activeInHierarchy) { c.enableNotified = true; Messages.Call(c, "OnEnable"); }
		}

		internal static void AwakePending()
		{
			if (deferDepth > 0) return;
			Component[] due = pending.ToArray();
			pending.Clear();
			foreach (Component c in due) if (c && c.owner.activeInHierarchy) Wake(c);
		}

		static List<GameObject> Hierarchy(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.gameObject));
			return list;
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			foreach (GameObject g in Hierarchy(go))
				foreach (Component c in g.components.ToArray())
				{
					if (!nowActive && c.enableNotified) { c.enableNotified = false; Messages.Call(c, "OnDisable"); }
					else if (nowActive && deferDepth > 0) pending.Add(c);
					else if (nowActive && c && c.owner.activeInHierarchy) Wake(c);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			var go = o as GameObject;
			var comp = o as Component;
			// Destroying a Transform here destroys its whole GameObject, unlike Unity, which
			// refuses to destroy a Transform and logs an error instead.
			if (comp is Transform) go = comp.gameObject;
			if (go != null)
			{
				List<GameObject> all = Hierarchy(go);
				foreach (Component c in all.SelectMany(g => g.components).ToArray())
					if (c.enableNotified) { c.enableNotified = false; Messages.Call(c, "OnDisable"); }
				foreach (Component c in all.SelectMany(g => g.components).ToArray())
					if (c.awoken && !c.destroyed) { c.destroyed = true; Messages.Call(c, "OnDestroy"); }
				foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
				go.transform.SetParentRaw(null);
				objects.RemoveAll(g => g.destroyed);
			}
			else if (comp != null)
			{
				if (comp.enableNotified) { comp.enableNotified = false; Messages.Call(comp, "OnDisable"); }
				if (comp.awoken) Messages.Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.owner.components.Remove(comp);
			}
			else o.destroyed = true;
		}
	}
}
