// Stand-in for the Unity engine: Time, Random, Screen, Application, PlayerPrefs, Debug, Gizmos, Input, KeyCode, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0 at startup, so every run gives the same numbers until seed is set, unlike
		/// Unity, which starts from a seed that varies between runs.
		/// </summary>
		static System.Random random = new System.Random(0);
		static int _seed;

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; random = new System.Random(value); }
		}

		public static float value { get { return (float)random.NextDouble(); } }

		/// <summary>An int from min to max, max excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static Resolution[] resolutions { get; private set; }
		public static Resolution currentResolution { get; private set; }
		public static bool fullScreen;

		static Screen() { Reset(); }

		internal static void Reset()
		{
			// A fixed list of modes with 1280x720 as the current one, while Unity reports the
			// display's real modes.
			resolutions = new[] { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1920, 1080) };
			currentResolution = resolutions[2];
			fullScreen = false;
		}

		static Resolution Res(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			currentResolution = Res(width, height);
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>Loads the level at the end of the frame: every object not kept with DontDestroyOnLoad goes, then OnLevelWasLoaded is sent.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		internal static void Log(string message, LogType type)
		{
			// Listeners get an empty stack trace, where Unity passes the stack trace of the log
			// call.
			if (logMessageReceived != null) logMessageReceived(message, "", type);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process, unlike Unity, which saves them to disk so
		/// they last between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Application.Log(message + "", LogType.Warning); }
		public static void LogError(object message) { Application.Log(message + "", LogType.Error); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Editor drawing: nothing is drawn here.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>
	/// The members are numbered 0, 1, 2 and so on in this order, not with Unity's numbers
	/// (Backspace is 8 there), so casting a KeyCode to or from int gives other values here.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Menu,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
	}

	/// <summary>Keys, joystick buttons and axes by their Input names ("escape", "up", "a", "joystick 1 button 0"), as the host sets them.</summary>
	public static class Input
	{
		static readonly Dictionary<string, float> current = new Dictionary<string, float>();
		static readonly HashSet<string> previous = new HashSet<string>();
		internal static string[] joystickNames = new string[0];

		internal static void Set(string name, float value) { current[name] = value; }

		internal static void EndFrame()
		{
			previous.Clear();
			foreach (var p in current.Where(p => p.Value != 0f)) previous.Add(p.Key);
		}

		internal static void Reset()
		{
			current.Clear();
			previous.Clear();
			joystickNames = new string[0];
		}

		internal static string NameOf(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
			}
			string n = key.ToString();
			if (n.StartsWith("Alpha")) return n.Substring(5);
			if (n.StartsWith("JoystickButton")) return "joystick button " + n.Substring(14);
			return n.ToLowerInvariant();
		}

		static bool Pressed(string name)
		{
			float v;
			return name != null && current.TryGetValue(name, out v) && v != 0f;
		}

		public static bool GetKey(string name) { return Pressed(name); }
		public static bool GetKey(KeyCode key) { return Pressed(NameOf(key)); }
		public static bool GetKeyDown(string name) { return Pressed(name) && !previous.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(NameOf(key)); }
		public static bool GetKeyUp(string name) { return name != null && !Pressed(name) && previous.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(NameOf(key)); }

		/// <summary>
		/// An axis or key name that the host never set reads as 0 or false here, while Unity throws
		/// an ArgumentException for an axis that is not in the Input settings.
		/// </summary>
		public static float GetAxis(string name)
		{
			float v;
			return name != null && current.TryGetValue(name, out v) ? v : 0f;
		}

		public static string[] GetJoystickNames() { return joystickNames.ToArray(); }
	}

	/// <summary>The layer table of the game's project settings: Unity's built-in layers, then the game's own.</summary>
	public struct LayerMask
	{
		static readonly string[] layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Ground", "Player", "Enemy", "Units", "GroundNoEdge", "ScreenOffsetBullet",
		};

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames)
			{
				int i = NameToLayer(n);
				if (i >= 0) mask |= 1 << i;
			}
			return mask;
		}
	}
}
