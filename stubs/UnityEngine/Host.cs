// Stand-in for the Unity engine: the host's part, the player loop that Unity itself runs.
// Public calls for the program that hosts the game (the tests, examples/Play): Frame, SetInput, SetJoystickNames, SetLevel, Clear.
// Internally it keeps the scene, sends the messages found by name, runs coroutines, destroys objects and loads levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<GameObject> keep = new HashSet<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static string pendingLevel;

		/// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then the due destroys and level loads.</summary>
		public static void Frame(float deltaTime = 0.02f)
		{
			Time.Advance(deltaTime);
			foreach (var b in Running().Where(b => !b.started).ToList())
			{
				b.started = true;
				var r = Call(b, "Start") as IEnumerator;
				if (r != null) b.StartCoroutine(r);
			}
			// Here FixedUpdate runs exactly once per frame whenever timeScale is above zero,
			// whatever deltaTime is. Unity runs it zero or more times per frame, once for each
			// fixedDeltaTime step of elapsed time.
			if (Time.timeScale > 0f)
				foreach (var b in Running()) Call(b, "FixedUpdate");
			foreach (var b in Running()) Call(b, "Update");
			StepCoroutines();
			foreach (var b in Running()) Call(b, "LateUpdate");
			foreach (var d in destroys.Where(d => d.Key <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.Value);
			}
			if (pendingLevel != null) LoadLevel();
			Input.EndFrame();
		}

		/// <summary>Presses (value not 0) or releases a key, a joystick button or an axis, by its Input name.</summary>
		public static void SetInput(string name, float value) { Input.Set(name, value); }
		public static void SetInput(KeyCode key, bool pressed) { Input.Set(Input.NameOf(key), pressed ? 1f : 0f); }

		/// <summary>Sets what Input.GetJoystickNames answers: the connected pads.</summary>
		public static void SetJoystickNames(params string[] names) { Input.joystickNames = names; }

		/// <summary>Says what the named level holds, as its scene would: build makes its objects when it loads, before OnLevelWasLoaded.</summary>
		public static void SetLevel(string name, Action build) { levels[name] = build; }

		/// <summary>Destroys every object, and resets time, input, preferences and the loaded level.</summary>
		public static void Clear()
		{
			foreach (var g in objects.ToList()) DestroyNow(g);
			objects.Clear();
			keep.Clear();
			coroutines.Clear();
			destroys.Clear();
			levels.Clear();
			pendingLevel = null;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			UnityEngine.Random.seed = 0;
			Screen.Reset();
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToList(); }

		static IEnumerable<MonoBehaviour> Running()
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy).ToList();
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static void KeepOnLoad(Object o)
		{
			var g = o as GameObject ?? (o as Component).gameObject;
			while (g.transform.parent != null) g = g.transform.parent.gameObject;
			keep.Add(g);
		}

		#region messages
		static MethodInfo Find(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToList();
				m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
					?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
			}
			methods[key] = m;
			return m;
		}

		static object Call(MonoBehaviour b, string name)
		{
			if (b.destroyed) return null;
			var m = Find(b.GetType(), name, null);
			return m == null ? null : Invoke(m, b, null);
		}

		internal static bool Send(MonoBehaviour b, string name, object arg)
		{
			var m = Find(b.GetType(), name, arg);
			if (m == null) return false;
			Invoke(m, b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static void Wake(Component c)
		{
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject g, bool active)
		{
			foreach (var c in g.components.ToList())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (active) Wake(b);
				else
				{
					coroutines.RemoveAll(r => r.owner == b);
					if (b.enabled) Call(b, "OnDisable");
				}
			}
			foreach (Transform child in g.transform)
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			var m = b as MonoBehaviour;
			if (m == null) return;
			if (enabled) Wake(m);
			else Call(m, "OnDisable");
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, startFrame = Time.frameCount };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null) return;
			c.done = true;
			coroutines.Remove(c);
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) StopCoroutine(c);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(c);
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait == null) return c.startFrame != Time.frameCount;
			if (c.wait is WaitForSeconds) return Time.time >= c.resumeAt;
			var until = c.wait as WaitUntil;
			if (until != null) return until.predicate();
			var other = c.wait as Coroutine;
			return other == null || other.done;
		}

		static void StepCoroutines()
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					StopCoroutine(c);
					continue;
				}
				if (Ready(c)) Advance(c);
			}
		}

		static void Advance(Coroutine c)
		{
			c.wait = null;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				if (!top.MoveNext())
				{
					c.stack.Pop();
					continue;
				}
				var y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null)
				{
					c.stack.Push(nested);
					continue;
				}
				var seconds = y as WaitForSeconds;
				if (seconds != null) c.resumeAt = Time.time + seconds.seconds;
				c.wait = y;
				c.startFrame = Time.frameCount;
				if (c.done) coroutines.Remove(c);
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}
		#endregion

		#region instantiate and destroy
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields(pair.Key, pair.Value, map);
			if (copy.activeInHierarchy) ActiveChanged(copy, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			g.SetActive(false);
			g.tag = source.tag;
			g.layer = source.layer;
			map[source] = g;
			map[source.transform] = g.transform;
			var rt = source.transform as RectTransform;
			if (rt != null)
			{
				((RectTransform)g.transform).offsetMin = rt.offsetMin;
				((RectTransform)g.transform).offsetMax = rt.offsetMax;
			}
			g.transform.SetParent(parent, false);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				InitSerialized(n);
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, g.transform, map);
			if (source.activeSelf) SetActiveQuiet(g);
			return g;
		}

		static void SetActiveQuiet(GameObject g)
		{
			typeof(GameObject).GetField("_activeSelf", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g, true);
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		/// <summary>As Unity's serializer leaves them: no serialized array, list or serializable class of the game's is null.</summary>
		internal static void InitSerialized(object o)
		{
			for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized))
				{
					if (f.GetValue(o) != null) continue;
					var type = f.FieldType;
					if (type.IsArray) f.SetValue(o, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(type));
					else if (type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
					{
						var v = Activator.CreateInstance(type);
						InitSerialized(v);
						f.SetValue(o, v);
					}
				}
			}
		}

		/// <summary>Copies the fields that Unity serializes (public or [SerializeField], not of a delegate), pointing references inside the copied tree at the copies.</summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public and [SerializeField] fields are copied whatever their type, and
					// CopyValue rebuilds dictionaries too. Unity does not serialize dictionaries,
					// so a Unity clone keeps whatever its own field initializer set.
					if (IsSerialized(f) || t.Assembly == typeof(Object).Assembly && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
			var dictionary = v as IDictionary;
			if (dictionary != null)
			{
				var d = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dictionary) d[e.Key] = CopyValue(e.Value, map);
				return d;
			}
			var array = v as Array;
			if (array != null)
			{
				var a = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map), i);
				return a;
			}
			var list = v as IList;
			if (list != null && type.IsGenericType)
			{
				var l = (IList)Activator.CreateInstance(type);
				foreach (var item in list) l.Add(CopyValue(item, map));
				return l;
			}
			if (type.IsSerializable && type.Assembly != typeof(object).Assembly && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type);
				CopyFields(v, copy, map);
				return copy;
			}
			// A value that gets here, such as an instance of a class without [Serializable], ends
			// up shared by reference between the original and the clone. Unity does not copy such
			// fields at all, so a Unity clone keeps the field as its constructor left it.
			return v;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			destroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var g = obj as GameObject;
			if (g == null)
			{
				var c = (Component)obj;
				var b = c as MonoBehaviour;
				if (b != null && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
				if (b != null) Call(b, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				coroutines.RemoveAll(r => r.owner == c);
				return;
			}
			if (g.activeInHierarchy) ActiveChanged(g, false);
			g.destroyed = true;
			foreach (Transform child in g.transform) DestroyNow(child.gameObject);
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnDestroy");
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			foreach (var c in g.components) c.destroyed = true;
			objects.Remove(g);
			keep.Remove(g);
		}
		#endregion

		static void LoadLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (var g in Live().Where(g => g.transform.parent == null && !keep.Contains(g)).ToList()) DestroyNow(g);
			Application.loadedLevelName = level;
			Action build;
			if (levels.TryGetValue(level, out build)) build();
			// Every behaviour gets 0 as the level index, whichever level was loaded. Unity passes
			// the loaded level's build index.
			foreach (var b in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				if (!b.destroyed) Send(b, "OnLevelWasLoaded", 0);
		}
	}
}
