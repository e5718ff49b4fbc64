// Stand-in for Unity 4's player loop (headless): the Host API the example drives (scenes, prefabs, frames,
// input), message dispatch by reflection, coroutines, InvokeRepeating, scene loading; plus Time, Screen,
// Application, Resources, Debug and PlayerPrefs (kept in a JSON file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Field { public Rect rect; public string text; public bool password; }

	public static class Host
	{
		public static float step = 0.02f;
		public static bool quit;
		public static Touch[] touches = new Touch[0];
		public static List<Field> fields = new List<Field>();
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invoke> invokes = new List<Invoke>();
		internal static Dictionary<int, string> typed = new Dictionary<int, string>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static bool mouse, mouseDown, mouseUp, building = true; // nothing is called before the first scene
		internal static string pendingLevel;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object obj) { resources[path] = obj; }
		internal static Object Resource(string path) => resources.TryGetValue(path, out var o) ? o : null;
		public static void Begin(string scene) { pendingLevel = scene; LoadPending(); }
		public static void MakePrefab(GameObject go) { go.transform.Detach(); go.prefab = true; }
		public static void MouseDown(Vector3 pos) { Input.mousePosition = pos; mouse = mouseDown = true; }
		public static void MouseUp(Vector3 pos) { Input.mousePosition = pos; mouse = false; mouseUp = true; }
		public static void KeyDown(KeyCode k) { keys.Add(k); keysDown.Add(k); }
		public static void KeyUp(KeyCode k) { keys.Remove(k); keysUp.Add(k); }
		public static void TypeIntoField(int k, string text) { typed[k] = text; }

		public static List<GameObject> Objects()
		{
			var list = new List<GameObject>();
			foreach (var r in roots.ToArray()) if (r.activeInHierarchy) list.AddRange(ActiveTree(r));
			return list;
		}
		internal static List<GameObject> ActiveTree(GameObject go, List<GameObject> list = null)
		{
			list = list ?? new List<GameObject>();
			list.Add(go);
			foreach (var c in go.transform.children) if (c.gameObject.activeSelf) ActiveTree(c.gameObject, list);
			return list;
		}
		internal static GameObject FindObject(Predicate<GameObject> match) => Objects().Find(match);
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in Objects()) foreach (var c in go.comps) if (c is MonoBehaviour b) list.Add(b);
			return list;
		}
		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.go.activeInHierarchy;

		public static void Frame()
		{
			Time.frameCount++;
			// Each frame advances by a fixed step here, Host.step times timeScale (0.02 s at scale
			// 1), while Unity measures the real time since the last frame.
			Time.deltaTime = step * Time.timeScale;
			Time.t += Time.deltaTime;
			foreach (var b in Behaviours()) if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
			Phase("Update");
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner.go.activeInHierarchy || c.owner.destroyed) { c.done = true; continue; }
				if (c.wait is WWW www) www.WaitUntilDone();
				else if (c.wait is WaitForSeconds ? Time.t < c.until - 1e-5 : c.wait is Coroutine sub ? !sub.done : Time.frameCount <= c.frame) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.t < i.next - 1e-5 || i.owner.destroyed || !i.owner.go.activeInHierarchy) continue;
				i.next += i.rate;
				if (i.rate <= 0) invokes.Remove(i);
				Send(i.owner, i.method);
			}
			Physics.Step();
			Phase("LateUpdate");
			fields = new List<Field>();
			GUI.drawn = 0;
			// OnGUI runs once per frame here, while Unity sends it once per GUI event, usually
			// several times a frame for layout and repaint.
			Phase("OnGUI");
			typed.Clear();
			keysDown.Clear(); keysUp.Clear();
			mouseDown = mouseUp = false;
			if (pendingLevel != null) LoadPending();
		}
		static void Phase(string message) { foreach (var b in Behaviours()) if (b.started && Live(b)) Send(b, message); }

		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			if (!scenes.TryGetValue(name, out var build)) { Console.WriteLine("Level '" + name + "' couldn't be loaded"); return; }
			foreach (var r in roots) r.Kill();
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			Physics.pairs.Clear();
			Application.loadedLevelName = name;
			building = true;
			try { build(); } finally { building = false; }
			foreach (var r in roots.ToArray()) if (r.activeInHierarchy) Activate(r);
		}

		// Awake (once) then OnEnable for every behaviour of the subtree, depth first, while its object stays active.
		internal static void Activate(GameObject root)
		{
			foreach (var go in ActiveTree(root))
				foreach (var c in go.comps.ToArray())
				{
					if (!go.activeInHierarchy) break;
					if (c is MonoBehaviour b) Wake(b);
				}
		}
		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.on && !b.destroyed && b.go.activeInHierarchy) { b.on = true; Send(b, "OnEnable"); }
		}
		internal static void Deactivated(List<GameObject> before)
		{
			foreach (var go in before)
				foreach (var c in go.comps.ToArray())
					if (c is MonoBehaviour b && b.on && !go.activeInHierarchy) { b.on = false; Send(b, "OnDisable"); }
		}

		// Calls the named message (public or private, declared on the class or a base) and prints what it throws.
		internal static void Send(Component c, string message, object arg = null)
		{
			var type = c.GetType();
			if (!methods.TryGetValue((type, message), out var m))
			{
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == message && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try { if (m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e && c is MonoBehaviour b) StartCoroutine(b, e); }
			catch (TargetInvocationException e) { Report(e.InnerException, type.Name + "." + message); }
		}
		static void Report(Exception e, string where) => Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + where + " ()");

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
				c.wait = c.routine.Current is IEnumerator e ? StartCoroutine(c.owner, e) : c.routine.Current;
				if (c.wait is WaitForSeconds w) c.until = Time.t + w.seconds;
				c.frame = Time.frameCount;
			}
			catch (Exception e) { c.done = true; Report(e, c.owner.GetType().Name + ".coroutine"); }
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		internal static double t;
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
		public static float time => (float)t;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable fields that stay at 800 by 480 unless changed here, while Unity's are
		/// read-only and give the real screen size.
		/// </summary>
		public static int width = 800, height = 480;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		/// <summary>
		/// This only sets Host.quit here, while a Unity player shuts down and the editor ignores
		/// the call.
		/// </summary>
		public static void Quit() { Host.quit = true; }
		/// <summary>
		/// This only prints the address here, while Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.Resource(path);
		public static Object Load(string path, Type type) { var o = Host.Resource(path); return o != null && type.IsInstanceOfType(o) ? o : null; }
	}

	public static class Debug
	{
		public static void Log(object message) => MonoBehaviour.print(message);
		/// <summary>
		/// This draws nothing here, while Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
	}

	// Kept in the JSON file at path, written on every change.
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.json";
		static string loaded;
		static Dictionary<string, object> data;
		static Dictionary<string, object> Data()
		{
			if (loaded != path)
			{
				loaded = path;
				data = File.Exists(path) ? MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null;
				data = data ?? new Dictionary<string, object>();
			}
			return data;
		}
		static void Set(string key, object value) { Data()[key] = value; Save(); }
		public static void Save() { File.WriteAllText(path, MiniJSON.Json.Serialize(Data())); }
		public static bool HasKey(string key) => Data().ContainsKey(key);
		public static void DeleteKey(string key) { Data().Remove(key); Save(); }
		public static void DeleteAll() { Data().Clear(); Save(); }
		public static void SetInt(string key, int value) => Set(key, (long)value);
		public static void SetFloat(string key, float value) => Set(key, (double)value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Data().TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data().TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data().TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	}
}
