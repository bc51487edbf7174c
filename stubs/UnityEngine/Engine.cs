// Stand-in for the Unity player loop: the scene, messages, coroutines, invokes, destroys and the
// simulated frame, plus Time, Debug, Application, Screen, Input, PlayerPrefs and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static TextWriter Out = System.Console.Out;
		internal static bool sceneRunning;
		public static bool quitRequested;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingScene;
		static float fixedAccumulator;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public Coroutine handle = new Coroutine();
			public int readyFrame;
			public float resumeTime = -1f;
			public Coroutine waitFor;
			public WWW waitWWW;
		}
		class Invocation { public MonoBehaviour target; public string method; public float time, rate; public int frame; }
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<int, Action>> laters = new List<KeyValuePair<int, Action>>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

		public static void Print(string line) { Out.WriteLine(line); Out.Flush(); }

		public static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string trace = string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4).Select(l => "  " + l.Trim()));
			Print(e.GetType().Name + ": " + e.Message + (trace.Trim().Length > 0 ? "\n" + trace : ""));
		}

		// ---- the host's handle ----

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Builds a scene at once (the boot scene, or a test's own objects) and wakes it.</summary>
		public static void StartScene(Action builder)
		{
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			sceneRunning = false;
			builder();
			sceneRunning = true;
			foreach (var go in objects.ToArray())
			{
				if (!go.InScene) continue;
				foreach (var c in go.components.ToArray())
					if (c is Behaviour b && !b.awoken && !b.destroyed && go.activeInHierarchy) Wake(b);
			}
		}

		/// <summary>Makes a prefab: an object outside the running scene that only Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject go) { go.isPrefab = true; return go; }

		/// <summary>Clears the whole world: every object, time, input and the stand-ins' records.</summary>
		public static void Reset(string persistentDataPath = null)
		{
			sceneRunning = false;
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); laters.Clear(); destroyQueue.Clear();
			pendingScene = null; quitRequested = false; fixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
			Application.targetFrameRate = -1;
			if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Load();
			// With a fixed seed, every reset gives the same random sequence, whereas Unity seeds
			// differently on each run.
			Random.InitState(12345);
			ResetStandIns?.Invoke();
		}
		/// <summary>The stand-ins that keep records hook their own reset here.</summary>
		public static event Action ResetStandIns;

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => o.InScene).ToArray(); }

		public static IEnumerable<T> All<T>() where T : Component
		{
			return components.OfType<T>().Where(c => !c.destroyed && c.gameObject.InScene).ToArray();
		}

		public static void Later(Action a) { laters.Add(new KeyValuePair<int, Action>(Time.frameCount, a)); }

		// ---- the frame ----

		public static void Frame()
		{
			// Each frame lasts exactly 1/targetFrameRate seconds of game time, or 1/60 when no
			// rate is set, however much real time passes, whereas Unity measures deltaTime by the
			// clock. At 60 fps with fixedDeltaTime 0.02, the accumulator gains about 0.0167 a
			// frame, so about five frames in six run one fixed step and the sixth runs none.
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.Advance(dt);
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				// Time.time stays at the frame's time during FixedUpdate, whereas Unity returns
				// the fixed-step time there.
				Time.deltaTime = Time.fixedDeltaTime;
				SendToLive("FixedUpdate");
				try { Physics.Step(Time.fixedDeltaTime); } catch (Exception e) { LogException(e); }
			}
			Time.deltaTime = frameDelta;
			SendToLive("Update");
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && Ready(r)) Step(r);
			RunInvokes();
			SendToLive("LateUpdate");
			try { AudioSource.AdvanceAll(Time.unscaledDeltaTime); } catch (Exception e) { LogException(e); }
			GUI.BeginPass();
			foreach (var b in LiveBehaviours())
			{
				var m = FindMethod(b.GetType(), "OnGUI", false);
				if (m == null || !b.isActiveAndEnabled) continue;
				GUI.currentOwner = (MonoBehaviour)b;
				Call(b, m, null);
			}
			GUI.currentOwner = null;
			Input.EndFrame();
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Action builder;
				if (scenes.TryGetValue(name, out builder)) StartScene(builder);
				else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			}
		}

		internal static void LoadSceneAtEndOfFrame(string name) { pendingScene = name; }

		static IEnumerable<Behaviour> LiveBehaviours()
		{
			return components.OfType<MonoBehaviour>().Where(b => b.started && b.isActiveAndEnabled && b.gameObject.InScene).ToArray();
		}

		static void SendToLive(string message)
		{
			foreach (var b in LiveBehaviours())
			{
				if (!b.isActiveAndEnabled) continue;
				var m = FindMethod(b.GetType(), message, false);
				if (m != null) Call(b, m, null);
			}
		}

		internal static void RunStarts()
		{
			// Starts that other Starts make due run in further waves, up to 20 in one call;
			// anything still waiting after that starts on the next call, whereas Unity has no such
			// limit.
			for (int pass = 0; pass < 20; pass++)
			{
				var pending = components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.started && b.isActiveAndEnabled && b.gameObject.InScene).ToArray();
				if (pending.Length == 0) return;
				foreach (var b in pending)
				{
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					var m = FindMethod(b.GetType(), "Start", false);
					if (m == null) continue;
					if (m.ReturnType == typeof(IEnumerator))
					{
						try { StartCoroutine((MonoBehaviour)b, (IEnumerator)m.Invoke(b, null)); } catch (Exception e) { LogException(e); }
					}
					else Call(b, m, null);
				}
			}
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 || (withArgument && n == 1)) { if (found == null || n == 1) found = m; }
				}
			}
			methodCache[key] = found;
			return found;
		}

		internal static void Call(Component target, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
			}
			catch (Exception e) { LogException(e); }
		}

		static void Send(Behaviour b, string message)
		{
			if (!(b is MonoBehaviour)) return;
			var m = FindMethod(b.GetType(), message, false);
			if (m != null) Call(b, m, null);
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Register(Component c) { components.Add(c); }

		internal static void Wake(Behaviour b)
		{
			b.awoken = true;
			Send(b, "Awake");
			UpdateLive(b);
		}

		/// <summary>Sends OnEnable/OnDisable when a behaviour starts or stops being awake, enabled and active.</summary>
		internal static void UpdateLive(Behaviour b)
		{
			bool live = b.awoken && !b.destroyed && b.m_Enabled && b.gameObject.activeInHierarchy;
			if (live == b.wasLive) return;
			b.wasLive = live;
			Send(b, live ? "OnEnable" : "OnDisable");
		}

		/// <summary>Applies a change of active state or parent, then wakes, enables or disables what it affected.</summary>
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			var affected = new List<Behaviour>();
			CollectBehaviours(go, affected);
			change();
			foreach (var b in affected)
			{
				if (b.destroyed) continue;
				bool active = b.gameObject.activeInHierarchy;
				if (!active && b is MonoBehaviour mb) StopCoroutines(mb, null, null);
				if (active && !b.awoken && sceneRunning && b.gameObject.InScene) Wake(b);
				else UpdateLive(b);
			}
		}

		static void CollectBehaviours(GameObject go, List<Behaviour> list)
		{
			foreach (var c in go.components) if (c is Behaviour b) list.Add(b);
			foreach (var child in go.transform.children.ToArray()) CollectBehaviours(child.gameObject, list);
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			var r = new Routine { owner = owner, routine = routine };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static bool Ready(Routine r)
		{
			if (r.owner.destroyed) { routines.Remove(r); return false; }
			return Time.frameCount >= r.readyFrame && (r.resumeTime < 0f || Time.time >= r.resumeTime)
				&& (r.waitFor == null || r.waitFor.done) && (r.waitWWW == null || r.waitWWW.isDone);
		}

		static void Step(Routine r)
		{
			bool more;
			try { more = r.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more || !routines.Contains(r)) { Finish(r); return; }
			object y = r.routine.Current;
			r.readyFrame = Time.frameCount + 1;
			r.resumeTime = -1f; r.waitFor = null; r.waitWWW = null;
			if (y is WaitForSeconds w) r.resumeTime = Time.time + w.seconds;
			else if (y is Coroutine c) r.waitFor = c;
			else if (y is WWW www) r.waitWWW = www;
			else if (y is IEnumerator nested) r.waitFor = StartCoroutine(r.owner, nested);
		}

		static void Finish(Routine r) { r.handle.done = true; routines.Remove(r); }

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine handle)
		{
			foreach (var r in routines.ToArray())
			{
				if (r.owner != owner || (routine != null && r.routine != routine) || (handle != null && r.handle != handle)) continue;
				Finish(r);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, rate = rate, frame = Time.frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (ReferenceEquals(inv.target, null) || inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time < inv.time || Time.frameCount <= inv.frame) continue;
				if (inv.rate > 0f) inv.time += inv.rate; else invokes.Remove(inv);
				var m = FindMethod(inv.target.GetType(), inv.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.target, m, null);
			}
			var now = laters.Where(l => l.Key < Time.frameCount).ToList();
			laters.RemoveAll(l => l.Key < Time.frameCount);
			foreach (var a in now)
			{
				try { a.Value(); } catch (Exception e) { LogException(e); }
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				var list = new List<Behaviour>();
				CollectBehaviours(go, list);
				foreach (var b in list) if (b.wasLive) { b.wasLive = false; Send(b, "OnDisable"); }
				foreach (var b in list) if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
				MarkDestroyed(go);
				if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is Behaviour b)
				{
					if (b.wasLive) { b.wasLive = false; Send(b, "OnDisable"); }
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour mb) { StopCoroutines(mb, null, null); CancelInvoke(mb, null); }
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) { StopCoroutines(mb, null, null); CancelInvoke(mb, null); }
			}
			foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
		}

		// ---- instantiate ----

		static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasRunning = sceneRunning;
			sceneRunning = false;
			GameObject copy = CloneTree(src, null, map);
			sceneRunning = wasRunning;
			foreach (var pair in map)
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.m_LocalPosition = src.transform.position;
			copy.transform.m_LocalRotation = src.transform.rotation;
			copy.transform.m_LocalScale = src.transform.localScale;
			if (sceneRunning && copy.activeInHierarchy) ChangeHierarchy(copy, () => { });
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.m_Active = src.m_Active;
			map[src] = go;
			var t = go.transform;
			t.m_LocalPosition = src.transform.m_LocalPosition;
			t.m_LocalRotation = src.transform.m_LocalRotation;
			t.m_LocalScale = src.transform.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
			map[src.transform] = t;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.components.Add(nc);
				Register(nc);
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				map[c] = nc;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !((f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			Type type = value.GetType();
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
			{
				var arr = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			// A field of a UnityEvent-family type gets a fresh, empty instance, so the copy loses
			// the listeners set on the original; Unity copies an event's persistent listeners when
			// instantiating.
			for (Type t = type; t != null; t = t.BaseType)
				if (t.Namespace == "UnityEngine.Events") return Activator.CreateInstance(type);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			// A dictionary is copied shallowly into a new one; Unity does not serialize
			// dictionaries, so its clone would keep only what the field initializer gives.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(type, value);
			// Other reference values, such as instances of serializable classes, are shared
			// between the original and the copy here, whereas Unity's serialization gives the copy
			// its own instance.
			return value;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}

	public static class Application
	{
		static string s_PersistentDataPath;
		/// <summary>
		/// Always reports LinuxPlayer, whatever the host; Unity reports the platform it is running
		/// on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate = -1;
		public static string lastOpenedURL;

		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Visualizer");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			// Nothing is opened here; the address is only kept in lastOpenedURL and printed,
			// whereas Unity hands it to the system.
			Engine.Print("Application.OpenURL: " + url + " (nothing is opened here)");
		}

		public static void Quit()
		{
			if (Engine.quitRequested) return;
			foreach (var b in Engine.All<MonoBehaviour>())
			{
				if (!b.awoken || !b.gameObject.activeInHierarchy) continue;
				var m = Engine.FindMethod(b.GetType(), "OnApplicationQuit", false);
				if (m != null) Engine.Call(b, m, null);
			}
			PlayerPrefs.Save();
			// Quitting only sets this flag, which ends PlayerConsole's loop and its waits; the
			// caller's code and the current frame keep running, unlike a Unity player, which
			// exits.
			Engine.quitRequested = true;
			Engine.Print("Application.Quit");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed sizes that code may even assign; Unity's width and height are read-only
		/// properties that give the real window size.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>The console's key press: the key is down for the next frame.</summary>
		public static void Press(KeyCode key) { pending.Add(key); }
		internal static void BeginFrame() { down = pending; pending = new HashSet<KeyCode>(); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { pending.Clear(); down.Clear(); }

		/// <summary>
		/// GetKey is true only in the one frame after Press, the same as GetKeyDown, because no key
		/// is ever held; in Unity, GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		/// <summary>
		/// Preferences live in a tab-separated text file of escaped keys and values under
		/// persistentDataPath, not in Unity's own store, and every value is kept as text.
		/// </summary>
		static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}
		static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
	}

	public static class Resources
	{
		/// <summary>
		/// Does nothing here; Unity unloads unreferenced assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadSceneAtEndOfFrame(sceneName); }
	}
}
