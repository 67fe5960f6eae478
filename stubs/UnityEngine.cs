// Stand-in for the Unity engine core (UnityEngine): scene objects, components, the frame driver UnityHost, time, resources, prefs, math.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The host's driver (not a Unity API): runs frames on simulated time and owns the scene.
	/// </summary>
	public static class UnityHost
	{
		const double Eps = 1e-4;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static double now;
		internal static int frame;

		public static IReadOnlyList<GameObject> Roots => roots;
		public static bool QuitRequested { get; internal set; }

		public static void Frame(float dt)
		{
			frame++;
			now += dt;
			Time.deltaTime = dt;
			bool started;
			do
			{
				started = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (!mb.started && mb.awakened && mb.enabled && mb.gameObject.Live)
					{
						mb.started = started = true;
						Send(mb, "Start");
					}
				}
			} while (started);
			// Only Start and Update are sent each frame; Unity's LateUpdate and FixedUpdate are
			// never called here.
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && mb.enabled && mb.gameObject.Live)
					Send(mb, "Update");
			}
			foreach (Invocation inv in invokes.Where(i => i.due <= now + Eps).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(inv))
					continue;
				if (inv.repeat > 0 && !inv.owner.destroyed)
					inv.due += inv.repeat;
				else
					invokes.Remove(inv);
				if (!inv.owner.destroyed)
					Call(inv.owner, inv.method);
			}
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.done && frame >= c.notBefore && now + Eps >= c.until)
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			DG.Tweening.DOTween.Step(now);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					Object.DestroyNow(o);
			}
		}

		// Runs frames of 0.05 s for that much game time.
		public static void Run(float seconds)
		{
			double end = now + seconds;
			while (now < end - Eps)
				Frame((float)Math.Min(0.05f, end - now));
		}

		public static void Pause(float seconds)
		{
			foreach (MonoBehaviour mb in Behaviours().Where(b => b.live))
				Send(mb, "OnApplicationPause", true);
			now += seconds;
			foreach (MonoBehaviour mb in Behaviours().Where(b => b.live))
				Send(mb, "OnApplicationPause", false);
		}

		public static void Reset()
		{
			// OnDestroy handlers may make new roots (a runner); a few passes clear those too.
			for (int pass = 0; pass < 3 && roots.Count > 0; pass++)
			{
				foreach (GameObject go in roots.ToArray())
					Object.DestroyNow(go);
			}
			roots.Clear();
			prefabs.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			DG.Tweening.DOTween.Clear();
			now = 0;
			frame = 0;
			Time.deltaTime = 0;
			QuitRequested = false;
			PlayerPrefs.data = null;
		}

		public static void RegisterPrefab(string path, GameObject root)
		{
			root.transform.Detach();
			root.asset = true;
			prefabs[path] = root;
		}

		// Behaviours on active scene objects, depth-first, parent before children.
		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in roots.ToArray())
				Collect(go, list, true);
			return list;
		}

		internal static void Collect(GameObject go, List<MonoBehaviour> list, bool activeOnly)
		{
			if (activeOnly && !go.activeSelf)
				return;
			list.AddRange(go.components.OfType<MonoBehaviour>());
			foreach (Transform t in go.transform.children)
				Collect(t.gameObject, list, activeOnly);
		}

		// Awake for every behaviour that becomes active for the first time, then OnEnable.
		internal static void Activate(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list, true);
			foreach (MonoBehaviour mb in list)
			{
				if (!mb.awakened && !mb.destroyed && mb.gameObject.Live)
				{
					mb.awakened = true;
					Send(mb, "Awake");
				}
			}
			foreach (MonoBehaviour mb in list)
				Enable(mb);
		}

		internal static void Deactivate(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list, false);
			foreach (MonoBehaviour mb in list)
				Disable(mb);
			// Coroutines end with their object's deactivation.
			foreach (Coroutine c in coroutines)
			{
				if (!c.owner.gameObject.Live)
					c.done = true;
			}
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (!mb.live && mb.enabled && !mb.destroyed && mb.gameObject.Live)
			{
				mb.live = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (mb.live)
			{
				mb.live = false;
				Send(mb, "OnDisable");
			}
		}

		// The most-derived method of that name and arity, any visibility.
		internal static MethodInfo FindMethod(Type type, string name, int arity)
		{
			(Type, string, int) key = (type, name, arity);
			if (!methods.TryGetValue(key, out MethodInfo mi))
			{
				for (Type t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arity);
				}
				methods[key] = mi;
			}
			return mi;
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo mi = FindMethod(mb.GetType(), message, args.Length);
			if (mi != null)
				Call(mb, mi, args);
		}

		internal static void Call(object target, MethodInfo mi, params object[] args)
		{
			try
			{
				mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		internal static void Log(string condition, LogType type = LogType.Log, string stackTrace = "")
		{
			Console.WriteLine(stackTrace.Length > 0 ? condition + "\n" + stackTrace : condition);
			Application.RaiseLog(condition, stackTrace, type);
		}

		internal static void LogException(Exception e)
		{
			Log(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? "");
		}
	}

	internal class Invocation
	{
		internal MonoBehaviour owner;
		internal MethodInfo method;
		internal string name;
		internal double due;
		internal float repeat;
	}

	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public string name
		{
			get { return this is Component c ? c.gameObject.objName : objName; }
			set
			{
				if (this is Component c)
					c.gameObject.objName = value;
				else
					objName = value;
			}
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Deep-copies original's object tree; references inside the tree point to the copies.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (kv.Key is Component && !(kv.Key is Transform))
					CopyFields(kv.Key, kv.Value, map);
			}
			copy.name = src.name + "(Clone)";
			if (parent != null)
				copy.transform.Attach(parent);
			else
				UnityHost.roots.Add(copy);
			if (copy.Live)
				UnityHost.Activate(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name, false);
			c.activeSelf = g.activeSelf;
			map[g] = c;
			map[g.transform] = c.transform;
			Transform ft = g.transform, tt = c.transform;
			tt.localPosition = ft.localPosition;
			tt.localScale = ft.localScale;
			tt.localEulerAngles = ft.localEulerAngles;
			((RectTransform)tt).sizeDelta = ((RectTransform)ft).sizeDelta;
			foreach (Component comp in g.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(comp.GetType(), true);
				n.gameObject = c;
				if (comp is Behaviour b)
					((Behaviour)n).isEnabled = b.isEnabled;
				c.components.Add(n);
				map[comp] = n;
			}
			foreach (Transform child in ft.children)
				CloneTree(child.gameObject, map).transform.Attach(tt);
			return c;
		}

		// Public and [SerializeField] fields, not delegates; the stand-in's own bases are skipped.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)
						|| !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object c) ? c : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++)
					n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		public static void Destroy(Object obj)
		{
			if (obj && !UnityHost.pendingDestroy.Contains(obj))
				UnityHost.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
				DestroyNow(obj);
		}

		// OnDisable, then OnDestroy, then detach from the parent.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			// Destroying a Transform does nothing here and logs nothing, whereas Unity logs an
			// error for it.
			if (obj is GameObject go)
			{
				UnityHost.Deactivate(go);
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				UnityHost.Collect(go, list, false);
				foreach (MonoBehaviour mb in list)
				{
					if (mb.awakened)
						UnityHost.Send(mb, "OnDestroy");
				}
				MarkDestroyed(go);
				go.transform.Detach();
			}
			else if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					UnityHost.Disable(mb);
					if (mb.awakened)
						UnityHost.Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform t in go.transform.children)
				MarkDestroyed(t.gameObject);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool sceneRoot)
		{
			this.name = name;
			// Every object gets a RectTransform, even outside a UI; Unity gives a plain Transform
			// to an object made by this constructor.
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			if (sceneRoot)
				UnityHost.roots.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// Active, in the scene (not part of an asset) and not destroyed.
		internal bool Live
		{
			get
			{
				Transform top = transform;
				while (top.parent != null)
					top = top.parent;
				return !destroyed && !top.gameObject.asset && activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			bool was = Live;
			activeSelf = value;
			if (!was && Live)
				UnityHost.Activate(this);
			else if (was && !Live)
				UnityHost.Deactivate(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && Live)
			{
				mb.awakened = true;
				UnityHost.Send(mb, "Awake");
				UnityHost.Enable(mb);
			}
			return c;
		}

		// Active objects only, self included, depth-first, parent before children.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			if (activeInHierarchy)
				CollectActive(this, list);
			return list.ToArray();
		}

		static void CollectActive<T>(GameObject go, List<T> list)
		{
			list.AddRange(go.components.OfType<T>());
			foreach (Transform t in go.transform.children)
			{
				if (t.gameObject.activeSelf)
					CollectActive(t.gameObject, list);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour mb)
				{
					if (value)
						UnityHost.Enable(mb);
					else
						UnityHost.Disable(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awakened: Awake sent; live: OnEnable sent and OnDisable not yet; started: Start sent.
		internal bool awakened, live, started;

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo mi = UnityHost.FindMethod(GetType(), methodName, 0);
			if (mi == null)
			{
				UnityHost.Log("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.", LogType.Error);
				return;
			}
			UnityHost.invokes.Add(new Invocation { owner = this, method = mi, name = methodName, due = UnityHost.now + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			UnityHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
		}

		// Runs to the first yield at once, like Unity.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A coroutine starts here even when the object is inactive; Unity refuses to start it
			// and logs an error.
			Coroutine c = new Coroutine { owner = this, routine = routine };
			UnityHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get; private set; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Quaternion localRotation
		{
			get { return new Quaternion { euler = localEulerAngles }; }
			set { localEulerAngles = value.euler; }
		}

		/// <summary>
		/// Keeps the local values; null makes it a scene root.
		/// </summary>
		public void SetParent(Transform p)
		{
			// Unity's one-argument SetParent keeps the world position instead, changing the local
			// values to do so.
			if (p == parent && (p != null || UnityHost.roots.Contains(gameObject)))
				return;
			bool was = gameObject.Live;
			Detach();
			if (p != null)
				Attach(p);
			else
				UnityHost.roots.Add(gameObject);
			if (!was && gameObject.Live)
				UnityHost.Activate(gameObject);
			else if (was && !gameObject.Live)
				UnityHost.Deactivate(gameObject);
		}

		/// <summary>
		/// Moves it to that place among its parent's children; an index past either end is clamped.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			parent.children.Remove(this);
			parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
		}

		internal void Attach(Transform p)
		{
			parent = p;
			p.children.Add(this);
		}

		internal void Detach()
		{
			if (parent != null)
				parent.children.Remove(this);
			else
				UnityHost.roots.Remove(gameObject);
			parent = null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);

		// Centred on the sum of the local positions up the parents.
		internal Rect ScreenRect()
		{
			Vector2 pos = Vector2.zero;
			for (Transform t = this; t != null; t = t.parent)
				pos += (Vector2)t.localPosition;
			return new Rect(pos.x - sizeDelta.x / 2, pos.y - sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
		}
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			// cam is ignored, as are scale, rotation, pivot and anchors, all of which Unity's test
			// takes into account.
			return rect.ScreenRect().Contains(screenPoint);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Rect r = rect.ScreenRect();
			localPoint = new Vector2(screenPoint.x - r.x - r.width / 2, screenPoint.y - r.y - r.height / 2);
			return true;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double until;
		internal int notBefore;
		internal bool done;

		// null or a number: next frame; WaitForSeconds: when game time reaches it.
		internal void Step()
		{
			if (owner.destroyed)
			{
				done = true;
				return;
			}
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				UnityHost.LogException(e);
			}
			if (done)
				return;
			notBefore = UnityHost.frame + 1;
			// Anything other than WaitForSeconds waits one frame here, a yielded Coroutine or
			// nested IEnumerator included, whereas Unity waits for a nested routine to finish.
			until = routine.Current is WaitForSeconds w ? UnityHost.now + w.seconds : 0;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Always null here; Unity gives the enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => null;
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing and never reports a click, unlike Unity, which returns true on the frame
		/// the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// The host's simulated clock, which Frame and Pause advance, not real time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)UnityHost.now;
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum SystemLanguage
	{
		Chinese,
		English,
		Unknown,
		ChineseSimplified,
		ChineseTraditional
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Fixed to false, unlike Unity, which gives true when running in the editor.
		/// </summary>
		public static bool isEditor => false;

		public static SystemLanguage systemLanguage
		{
			get
			{
				// A device reports Chinese by its script: traditional (zh-Hant, zh-TW, zh-HK) or simplified.
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (c.Name.StartsWith("zh"))
				{
					return c.Name.StartsWith("zh-Hant") || c.Parent.Name == "zh-Hant" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				}
				return c.Name.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}

		public static string persistentDataPath
		{
			get
			{
				// Unity picks a folder by platform; here it comes from UNITY_PERSISTENT_DATA_PATH
				// or local application data, and is created if missing.
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamesGraphicsMedia");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void OpenURL(string url)
		{
			// Only logs, where Unity opens the URL.
			UnityHost.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			// Unity ends the player; here only QuitRequested is set, and frames can still run
			// afterwards.
			UnityHost.Log("Application.Quit");
			UnityHost.QuitRequested = true;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			UnityHost.Log(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			// As Unity does, an error carries the caller's stack trace.
			UnityHost.Log(message == null ? "Null" : message.ToString(), LogType.Error, new System.Diagnostics.StackTrace(1, true).ToString().TrimEnd());
		}
	}

	/// <summary>
	/// Ints kept in persistentDataPath/playerprefs.json, written on every set.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> data;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, int> Data
		{
			get
			{
				if (data == null)
				{
					data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
				}
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Data[key] = value;
			// Unity writes prefs to disk on Save or when the application quits, not on each set.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>
		/// GameObject: a registered prefab; TextAsset: Resources/path.* in the output; Sprite and
		/// AudioClip: a placeholder named after the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject))
				return UnityHost.prefabs.TryGetValue(path, out GameObject go) ? go as T : null;
			if (typeof(T) == typeof(TextAsset))
			{
				string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
				string hit = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file) : null;
				return hit == null ? null : new TextAsset { name = path, text = File.ReadAllText(hit) } as T;
			}
			if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip))
				return null;
			// Any path gives a placeholder, even one with no asset behind it, where Unity returns
			// null.
			string key = typeof(T).Name + ":" + path;
			if (!placeholders.TryGetValue(key, out Object o))
			{
				o = typeof(T) == typeof(Sprite) ? new Sprite() : new AudioClip();
				o.name = path;
				placeholders[key] = o;
			}
			return (T)o;
		}
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The same size for every sprite; Unity reports each sprite's own area on its texture.
		/// </summary>
		public Rect textureRect => new Rect(0, 0, 100, 100);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Plays nothing; logs what it would play.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		public void Play()
		{
			UnityHost.Log("audio play " + (clip ? clip.name : ""));
		}

		/// <summary>
		/// The delay is ignored; Unity's Play(ulong) waits that many samples at 44.1 kHz first.
		/// </summary>
		public void Play(ulong delay)
		{
			Play();
		}

		public void Stop()
		{
			UnityHost.Log("audio stop " + (clip ? clip.name : ""));
		}
	}

	public static class Random
	{
		static readonly System.Random rnd = new System.Random();

		public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
	}

	public static class Mathf
	{
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static int Abs(int v) => Math.Abs(v);
		public static float Abs(float v) => Math.Abs(v);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	/// <summary>
	/// Holds the rotation as Euler angles, which is all the stand-in needs.
	/// </summary>
	public struct Quaternion
	{
		internal Vector3 euler;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 position
		{
			get { return new Vector2(x, y); }
			set { x = value.x; y = value.y; }
		}

		public Vector2 size
		{
			get { return new Vector2(width, height); }
			set { width = value.x; height = value.y; }
		}

		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}
}
