// Stand-in for the UnityEngine runtime (the game engine is not here): GameObjects, components,
// the player loop (lifecycle messages, frames, coroutines, SendMessage, Instantiate), maths types,
// logging and the Application/Screen/SystemInfo facts the scripts read. There is no renderer.
// Player is the host's side of the loop (the start and the tests drive it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// There is no == overload here, so a destroyed object still differs from null, unlike Unity,
	/// where it compares equal to null.
	/// </summary>
	public class Object
	{
		string _name = string.Empty;
		internal bool destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			// Only a GameObject is destroyed, and at once; in Unity, Destroy also removes a
			// component, and an object goes only at the end of the frame.
			GameObject go = obj as GameObject;
			if (go == null || go.destroyed)
				return;
			if (go.activeInHierarchy)
				Player.Deactivate(go);
			Player.Broadcast(go, "OnDestroy", true);
			go.transform.SetParent(null);
			Player.roots.Remove(go);
			Player.MarkDestroyed(go);
		}

		/// <summary>Copies the whole hierarchy; references inside it are pointed at the copies.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Player.CloneTree(original, map);
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform))
					Player.Remap(o, map);
			copy.name = original.name + "(Clone)";
			copy.SetActive(original.activeSelf);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool _activeSelf = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Player.roots.Add(this);
		}

		public bool activeSelf { get { return _activeSelf; } internal set { _activeSelf = value; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (!wasActive && activeInHierarchy)
				Player.Activate(this);
			else if (wasActive && !activeInHierarchy)
				Player.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null)
					AddComponent(req.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour)
				Player.Wake((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		/// <summary>Calls the method on every component of this (active) object that has it.</summary>
		public void SendMessage(string methodName, params object[] args)
		{
			if (!activeInHierarchy || !Player.Send(this, methodName, args, false))
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		/// <summary>The first object of that name (active ones first), or null.</summary>
		public static GameObject Find(string name)
		{
			// An inactive object is returned when no active one has the name, unlike Unity's Find,
			// which returns only active objects.
			var all = Player.AllObjects().Where(g => g.name == name).ToList();
			return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		internal Component CloneFor(GameObject go)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls neither OnEnable nor OnDisable and Update keeps
		/// coming, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { routine = routine, owner = this };
			Player.coroutines.Add(co);
			Player.Advance(co);
			return co;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// World position is the plain sum of local positions; Unity also applies the parents'
			// scale and rotation.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			if (parent != null)
				parent.children.Remove(this);
			else
				Player.roots.Remove(gameObject);
			// localPosition is kept, so the world position moves, unlike Unity's SetParent, which
			// by default keeps the world position.
			parent = newParent;
			if (parent != null)
				parent.children.Add(this);
			else if (!gameObject.destroyed)
				Player.roots.Add(gameObject);
			if (!wasActive && gameObject.activeInHierarchy)
				Player.Activate(gameObject);
			else if (wasActive && !gameObject.activeInHierarchy)
				Player.Deactivate(gameObject);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Only logs the clip's name; no sound is played, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { Debug.Log("[Audio] PlayOneShot " + clip.name); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal float resumeAt;
		internal bool done;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>
	/// The host's side of the player loop (not a UnityEngine type): frames, pause and quit, and
	/// calling a script's method by name with arguments given as text.
	/// </summary>
	public static class Player
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		public const float FrameSeconds = 1f / 30f;

		/// <summary>Unloads the scene (its scripts get OnDisable/OnDestroy) and sets the clock back to zero.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
				Object.Destroy(go);
			coroutines.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				yield return go;
				for (int i = go.transform.children.Count - 1; i >= 0; i--)
					stack.Push(go.transform.children[i].gameObject);
			}
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>One frame: Start for new scripts, Update, then the waiting coroutines.</summary>
		public static void Step()
		{
			// Every frame lasts exactly FrameSeconds, unlike Unity, where deltaTime is measured.
			Time.deltaTime = FrameSeconds;
			Time.time += FrameSeconds;
			Time.frameCount++;
			// No FixedUpdate or LateUpdate is ever sent, unlike Unity's player loop.
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (!mb.started && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Message(mb, "Start");
				}
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.gameObject.activeInHierarchy)
					Message(mb, "Update");
			Resume(false);
			Resume(true);
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - FrameSeconds / 2f)
				Step();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
				Message(mb, "OnApplicationPause", paused);
		}

		public static void Quit()
		{
			// Only OnApplicationQuit is sent; in Unity, quitting also unloads the scene with
			// OnDisable and OnDestroy.
			foreach (MonoBehaviour mb in ActiveBehaviours())
				Message(mb, "OnApplicationQuit");
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				bool ready;
				if (co.wait is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (co.wait is WaitForSeconds)
					ready = !endOfFrame && Time.time >= co.resumeAt;
				else if (co.wait is Coroutine)
					ready = !endOfFrame && ((Coroutine)co.wait).done;
				else
					ready = !endOfFrame;
				if (ready)
					Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Advance(Coroutine co)
		{
			if (!co.routine.MoveNext())
			{
				co.done = true;
				return;
			}
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds)
				co.resumeAt = Time.time + ((WaitForSeconds)co.wait).seconds;
			// Started outside a frame, an end-of-frame wait lasts until the end of the next frame.
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.gameObject.activeInHierarchy)
				Message(mb, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (go.activeInHierarchy)
					Wake(mb);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.awoken)
					Message(mb, "OnDisable");
				foreach (Coroutine co in coroutines)
					if (co.owner == mb)
						co.done = true;
			}
		}

		internal static void Broadcast(GameObject go, string message, bool awokenOnly)
		{
			foreach (Transform child in go.transform.children.ToArray())
				Broadcast(child.gameObject, message, awokenOnly);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (!awokenOnly || mb.awoken)
					Message(mb, message);
		}

		internal static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		static readonly Dictionary<string, MethodInfo> magic = new Dictionary<string, MethodInfo>();

		/// <summary>Calls a lifecycle message (any access) if the script has it.</summary>
		static void Message(MonoBehaviour mb, string name, params object[] args)
		{
			string key = mb.GetType().FullName + "." + name;
			MethodInfo mi;
			if (!magic.TryGetValue(key, out mi))
			{
				for (Type t = mb.GetType(); mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, args.Select(a => a.GetType()).ToArray(), null);
				magic[key] = mi;
			}
			if (mi == null)
				return;
			try
			{
				object result = mi.Invoke(mb, args);
				if (result is IEnumerator && mb.gameObject.activeInHierarchy)
					mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>A tap or a native answer from the host (or, host false, the game's SendMessage):
		/// false when no component takes it.</summary>
		public static bool Send(GameObject go, string method, object[] args, bool host = true)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
				found |= Call(c.GetType(), c, method, args, host);
			return found;
		}

		/// <summary>
		/// Calls the named method of a type (on target, or static when target is null) whose
		/// parameters fit the arguments; text arguments are converted to the parameter types
		/// (numbers, true/false, enum names, the name of a GameObject, null). False when none fits.
		/// The host reaches only public methods and parameterless instance messages.
		/// </summary>
		public static bool Call(Type type, object target, string method, object[] args, bool host = false)
		{
			var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy
				| (target != null ? BindingFlags.Instance : 0);
			foreach (MethodInfo mi in type.GetMethods(flags).Where(m => m.Name == method
				&& (!host || m.IsPublic || (!m.IsStatic && m.GetParameters().Length == 0))))
			{
				ParameterInfo[] ps = mi.GetParameters();
				if (args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.HasDefaultValue))
					continue;
				object[] values = new object[ps.Length];
				try
				{
					for (int i = 0; i < ps.Length; i++)
						values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
				}
				catch (Exception)
				{
					continue;
				}
				try
				{
					object result = mi.Invoke(mi.IsStatic ? null : target, values);
					var mb = target as MonoBehaviour;
					if (result is IEnumerator && mb != null)
						mb.StartCoroutine((IEnumerator)result);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				return true;
			}
			return false;
		}

		static object Convert(object arg, Type to)
		{
			string s = arg as string;
			Type under = Nullable.GetUnderlyingType(to);
			if (s == "null" && (!to.IsValueType || under != null))
				return null;
			if (s == null || to == typeof(string) || to == typeof(object))
				return arg;
			if (under != null)
				return Convert(s, under);
			if (to.IsEnum)
				return Enum.Parse(to, s);
			if (to == typeof(BigInteger))
				return BigInteger.Parse(s, CultureInfo.InvariantCulture);
			if (to == typeof(GameObject) || typeof(Component).IsAssignableFrom(to))
			{
				GameObject go = GameObject.Find(s);
				if (go == null)
					throw new ArgumentException("no object " + s);
				return to == typeof(GameObject) ? (object)go : go.GetComponent(to);
			}
			return System.Convert.ChangeType(s, to, CultureInfo.InvariantCulture);
		}

		internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name);
			go.activeSelf = false;
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components)
			{
				if (c is Transform)
					continue;
				Component copy = c.CloneFor(go);
				var mb = copy as MonoBehaviour;
				if (mb != null)
					mb.awoken = mb.started = false;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(go.transform);
				childCopy.activeSelf = child.gameObject.activeSelf;
			}
			return go;
		}

		internal static void Remap(Object copy, Dictionary<Object, Object> map)
		{
			for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(copy);
					Object mapped;
					if (value is Object && map.TryGetValue((Object)value, out mapped))
						f.SetValue(copy, mapped);
					else if (value is IList && f.FieldType.IsGenericType)
					{
						var list = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object item in (IList)value)
							list.Add(item is Object && map.TryGetValue((Object)item, out mapped) ? mapped : item);
						f.SetValue(copy, list);
					}
				}
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Fixed values here; Unity reports whether the player runs in the editor and on a mobile
		/// platform.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		/// <summary>Set by the host: the save folder.</summary>
		public static string persistentDataPath { get; set; } = ".";

		internal static void RaiseLog(string text, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(text, string.Empty, type);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable sizes in pixels here, unlike Unity, where they are read-only and give
		/// the real screen.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed text here, unlike Unity, which reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "Stand-in Phone (Model 1)"; } }
	}

	public static class Mathf
	{
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>max is exclusive.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
}
