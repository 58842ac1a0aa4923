// Stand-in for UnityEngine's Time, yield instructions, Input, Screen, Application, SceneManager, Debug, PlayerPrefs, Resources and small services (engine not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
		internal Coroutine parent;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	// Input as the player feeds it: the Set* calls take effect at the start of the next Engine.Frame().
	public sealed class Input
	{
		static Touch[] current = new Touch[0], next = new Touch[0];
		static Vector3 mouse, nextMouse;
		static bool held, wasHeld, nextHeld;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static float scroll, nextScroll;

		public static void SetTouches(params Touch[] touches) { next = touches; }
		public static void SetMouse(Vector3 position, bool pressed) { nextMouse = position; nextHeld = pressed; }
		public static void SetKey(KeyCode key, bool down) { if (down) nextKeys.Add(key); else nextKeys.Remove(key); }
		public static void SetScroll(float delta) { nextScroll = delta; }

		internal static void Clear()
		{
			current = next = new Touch[0];
			mouse = nextMouse = Vector3.zero;
			held = wasHeld = nextHeld = false;
			keys.Clear();
			lastKeys.Clear();
			nextKeys.Clear();
			scroll = nextScroll = 0;
		}

		internal static void Next()
		{
			current = next;
			next = new Touch[0];
			mouse = nextMouse;
			wasHeld = held;
			held = nextHeld;
			lastKeys = keys;
			keys = new HashSet<KeyCode>(nextKeys);
			scroll = nextScroll;
			nextScroll = 0;
		}

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector2 mouseScrollDelta { get { return new Vector2(0, scroll); } }
		/// <summary>
		/// Only button 0 is tracked here. Unity also reports buttons 1 and 2, which this stub
		/// always reads as up.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		/// <summary>
		/// Every axis except "Mouse ScrollWheel" reads 0 in this stub, whereas Unity gives the
		/// input for each axis set up in the project.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll * 0.1f : 0; }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, whereas Unity gives the current window or display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public sealed class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always "1.0" here, whereas Unity gives the version set in the project's player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static bool isPlaying { get; set; } = true;
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

		/// <summary>
		/// Unity ends the running player. This stub only sets Engine.Quitting and broadcasts
		/// OnApplicationQuit, and any later call returns at once.
		/// </summary>
		public static void Quit()
		{
			if (Engine.Quitting)
				return;
			Engine.Quitting = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	public sealed class Debug
	{
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Engine.Log(Str(message)); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + Str(message)); }
		public static void LogError(object message) { Engine.Log("Error: " + Str(message)); }
	}

	// Kept in a file (env UNITY_PLAYERPREFS, default player.playerprefs), one "key<TAB>type<TAB>value" a line.
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> data = new Dictionary<string, object>();

		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "player.playerprefs"; } }

		internal static void Load()
		{
			data.Clear();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3)
					continue;
				string key = Unescape(p[0]), v = Unescape(p[2]);
				data[key] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in data)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static T Get<T>(string key, T defaultValue) { object v; return data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		/// <summary>
		/// Each Set call writes the whole file straight away here, whereas Unity keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set(string key, object value) { data[key] = value; Save(); }

		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteKey(string key) { data.Remove(key); Save(); }
		public static void DeleteAll() { data.Clear(); Save(); }
	}

	// Loads what the player registered under each path; a registered GameObject becomes a prefab asset.
	public sealed class Resources
	{
		static Dictionary<string, Object> registry = new Dictionary<string, Object>();
		static List<string> order = new List<string>();

		public static void Register(string path, Object obj)
		{
			if (obj is GameObject)
				Engine.Prefab((GameObject)obj);
			if (!registry.ContainsKey(path))
				order.Add(path);
			registry[path] = obj;
		}

		internal static void Clear()
		{
			registry.Clear();
			order.Clear();
		}

		static Object As(Object o, Type type)
		{
			if (o == null || type.IsInstanceOfType(o))
				return o;
			return o is GameObject && typeof(Component).IsAssignableFrom(type) ? ((GameObject)o).GetComponent(type) : null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { Object o; registry.TryGetValue(path, out o); return As(o, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = path.TrimEnd('/');
			List<Object> list = new List<Object>();
			foreach (string key in order)
			{
				Object o = As(registry[key], systemTypeInstance);
				if (o != null && (folder == "" || key == folder || key.StartsWith(folder + "/")))
					list.Add(o);
			}
			return list.ToArray();
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// Unity writes public fields and [SerializeField] fields but no properties.
		/// System.Text.Json with IncludeFields writes public fields and public properties and
		/// ignores [SerializeField].
		/// </summary>
		public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "Console Player"; } }
	}

	public sealed class QualitySettings : Object
	{
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		/// <summary>
		/// Empty here, so the index is ignored, whereas Unity switches to that quality level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Both draw nothing here, unlike Unity, which draws them in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public struct LayerMask
	{
		static List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// Built-in layers as Unity has them; any other name gets the next user layer (8 and up).
		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name that is not set up as a layer, whereas this stub adds
			// the name instead.
			if (string.IsNullOrEmpty(layerName))
				return -1;
			if (!layers.Contains(layerName))
				layers.Add(layerName);
			return layers.IndexOf(layerName);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() { height = 8; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	// Scenes are built by code the player registers; build order is registration order.
	public class SceneManager
	{
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> order = new List<string>();
		internal static string pending, active = "";

		public static void Register(string name, Action build)
		{
			if (!scenes.ContainsKey(name))
				order.Add(name);
			scenes[name] = build;
		}

		internal static void Clear()
		{
			scenes.Clear();
			order.Clear();
			pending = null;
			active = "";
		}

		public static Scene GetActiveScene() { return new Scene { name = active, buildIndex = order.IndexOf(active) }; }

		public static void LoadScene(string sceneName)
		{
			if (scenes.ContainsKey(sceneName))
				pending = sceneName;
			else
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < order.Count)
				pending = order[sceneBuildIndex];
			else
				Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
		}
	}
}
