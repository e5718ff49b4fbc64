// Stand-in for Unity 4's UnityEngine object model (headless, no rendering): Object with Unity's null
// semantics, GameObject, Component, Behaviour, MonoBehaviour, Instantiate (deep clone with reference
// remapping), activation (Awake/OnEnable/OnDisable) and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Mirrors Unity's object model without an engine: Destroy takes effect at once, clones are
	/// built by reflection, and activation messages go through Host rather than an engine loop.
	/// </summary>
	public class Object
	{
		static int ids;
		readonly int id = ++ids;
		string _name = "";
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => id;
		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static Object Instantiate(Object original) => Clone(original, null, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		/// <summary>
		/// Unity defers destruction until after the current Update, while here the object is marked
		/// dead and unlinked at once, so it already compares equal to null on the next line; a
		/// Transform is silently skipped, where Unity refuses it with an error.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Host.Deactivated(Host.ActiveTree(go));
				go.transform.Detach();
				go.Kill();
			}
			else if (obj is Component c && !(c is Transform)) { c.go.comps.Remove(c); c.destroyed = true; }
			else if (obj != null) obj.destroyed = true;
		}

		static Object Clone(Object original, Vector3? pos, Quaternion rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = pos ?? src.transform.position;
			root.transform.localRotation = pos.HasValue ? rot : src.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component s && !(s is Transform)) CopyFields(s, pair.Value, s.GetType(), map, !(s is MonoBehaviour));
			Host.roots.Add(root);
			if (!Host.building && root.activeInHierarchy) Host.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				go.comps.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.p = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		// Scripts: serialized fields (public or [SerializeField], not [NonSerialized]) of every class below MonoBehaviour.
		// Engine components: all their own state.
		static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, bool all)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serializable(f.FieldType))
						f.SetValue(dst, Copy(f.GetValue(src), map));
			if (dst is Renderer r) r.instanced = false;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			string ns = t.Namespace ?? "";
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && ns != "System" && !ns.StartsWith("System.");
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) n.Add(Copy(x, map));
				return n;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool activeSelf_ = true, prefab;
		public Transform transform { get; }
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			if (inScene) Host.roots.Add(this);
		}

		public bool activeSelf { get => activeSelf_; internal set => activeSelf_ = value; }
		public bool activeInHierarchy => activeSelf_ && !destroyed && (transform.p == null ? !prefab : transform.p.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			bool was = activeInHierarchy;
			var before = was && !value ? Host.ActiveTree(this) : null;
			activeSelf_ = value;
			if (Host.building) return;
			if (value && activeInHierarchy) Host.Activate(this);
			if (before != null) Host.Deactivated(before);
		}

		public GameObject gameObject => this;
		public bool CompareTag(string t) => tag == t;
		public T GetComponent<T>() where T : Component { foreach (var c in comps) if (c is T t) return t; return null; }
		public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			var c = GetComponent(type);
			if (c != null) return c;
			foreach (var ch in transform.children) if ((c = ch.gameObject.GetComponentInChildren(type)) != null) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in rc.types)
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (!Host.building && c is MonoBehaviour b && activeInHierarchy) Host.Wake(b);
			return c;
		}

		public static GameObject Find(string name) => Host.FindObject(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Host.FindObject(g => g.tag == tag);

		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public GUIText guiText => GetComponent<GUIText>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Camera camera => GetComponent<Camera>();

		internal void Kill()
		{
			destroyed = true;
			foreach (var c in comps) c.destroyed = true;
			foreach (var ch in transform.children) ch.gameObject.Kill();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public Renderer renderer => go.renderer;
		public Rigidbody rigidbody => go.rigidbody;
		public Collider collider => go.collider;
		public AudioSource audio => go.audio;
		public GUITexture guiTexture => go.guiTexture;
		public GUIText guiText => go.guiText;
		public ParticleEmitter particleEmitter => go.particleEmitter;
		public ParticleSystem particleSystem => go.particleSystem;
		public Camera camera => go.camera;
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, on;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!(this is MonoBehaviour b) || Host.building) return;
				if (value && awoken && go.activeInHierarchy) Host.Wake(b);
				else if (!value && on) { on = false; Host.Send(b, "OnDisable"); }
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Writes to standard output, where Unity's print goes to the Unity log as Debug.Log does.
		/// </summary>
		public static void print(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopAllCoroutines() { foreach (var c in Host.coroutines) if (c.owner == this) c.done = true; }
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
	}

	public sealed class Coroutine { internal MonoBehaviour owner; internal IEnumerator routine; internal object wait; internal int frame; internal double until; internal bool done; }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type[] types;
		/// <summary>
		/// Unity's RequireComponent also has a three-type constructor, which this stub lacks.
		/// </summary>
		public RequireComponent(Type type) { types = new[] { type }; }
		public RequireComponent(Type a, Type b) { types = new[] { a, b }; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
