// Stand-in for Unity's runtime statics: Time, Debug, Input, Screen, Application, PlayerPrefs,
// Resources, ScriptableObject and the attributes and enums the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static float deltaTimeField;
		internal static bool inFixedStep;
		public static float time;
		public static float fixedTime;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeField; } }

		internal static void Reset() { deltaTimeField = time = fixedTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; inFixedStep = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Log("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Log("Error: " + message); }
		public static void LogException(Exception exception) { EngineHost.Log("Exception: " + exception); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		internal static bool pendingDown, pendingUp;
		internal static readonly List<KeyValuePair<KeyCode, bool>> pendingKeys = new List<KeyValuePair<KeyCode, bool>>();
		internal static string pendingText = "";
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static string inputString { get; private set; }
		public static bool mousePresent { get { return true; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		internal static void Reset()
		{
			pendingDown = pendingUp = held = down = up = false;
			pendingKeys.Clear(); keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
			pendingText = inputString = "";
			mousePosition = Vector3.zero;
		}

		// A press and a release the host queued before one frame land in two frames, press first.
		internal static void BeginFrame()
		{
			down = up = false;
			if (pendingDown) { down = held = true; pendingDown = false; }
			else if (pendingUp) { up = true; held = false; pendingUp = false; }
			keysDown.Clear(); keysUp.Clear();
			var again = new List<KeyValuePair<KeyCode, bool>>();
			foreach (var k in pendingKeys)
			{
				if (keysDown.Contains(k.Key) || keysUp.Contains(k.Key)) { again.Add(k); continue; }
				if (k.Value && keysHeld.Add(k.Key)) keysDown.Add(k.Key);
				if (!k.Value && keysHeld.Remove(k.Key)) keysUp.Add(k.Key);
			}
			pendingKeys.Clear();
			pendingKeys.AddRange(again);
			inputString = pendingText;
			pendingText = "";
		}

		/// <summary>
		/// Only the left button (0) is tracked here, so the other buttons always read false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// Only "Fire1" gives a value here: 1 while the left button is held, else 0. Any other name
		/// gives 0, unlike Unity, which throws for an axis that is not set up in the Input Manager
		/// and reads axes such as "Horizontal" from keys.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Fire1" && held ? 1f : 0f; }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static float dpi = 96;
		internal static void Reset() { width = 1024; height = 768; dpi = 96; }
	}

	public static class Application
	{
		/// <summary>The folder of PlayerPrefs and saved files: the PERSISTENT_DATA_PATH environment variable, else ./persistent.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			// Opens no browser here, unlike Unity; the link is only recorded and logged.
			EngineHost.OpenedUrls.Add(url);
			EngineHost.Log("OpenURL: " + url);
		}

		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }

		public static void Quit()
		{
			// The process keeps running here, unlike Unity, which closes the player; only a flag
			// is set and a line logged.
			EngineHost.QuitRequested = true;
			EngineHost.Log("Application.Quit");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
		}

		static Dictionary<string, JsonElement> Values { get { if (values == null) Load(); return values; } }

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Writes the file on every set, unlike Unity, which writes to disk on Save or on quit.
			Save();
		}

		static bool TryGet(string key, JsonValueKind kind, out JsonElement value) { return Values.TryGetValue(key, out value) && value.ValueKind == kind; }

		public static int GetInt(string key, int defaultValue = 0) { JsonElement v; return TryGet(key, JsonValueKind.Number, out v) && v.TryGetInt32(out int i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { JsonElement v; return TryGet(key, JsonValueKind.Number, out v) ? v.GetSingle() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { JsonElement v; return TryGet(key, JsonValueKind.String, out v) ? v.GetString() : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The Resources folder copied beside the build (src/Resources), or RESOURCES_PATH.</summary>
		static string Root
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("RESOURCES_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			string key = path + "|" + systemTypeInstance.Name;
			if (cache.TryGetValue(key, out found) && found) return found;
			Func<Object> factory;
			if (EngineHost.resources.TryGetValue(path, out factory)) found = factory();
			else found = FromFile(path, systemTypeInstance);
			if (found != null && !systemTypeInstance.IsInstanceOfType(found))
			{
				GameObject go = found as GameObject;
				found = go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
			}
			if (found != null) cache[key] = found;
			return found;
		}

		static Object FromFile(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
					var tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(file));
					tex.name = name;
					if (typeof(Texture).IsAssignableFrom(type)) return tex;
					Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					sprite.name = name;
					return sprite;
				case ".wav":
					return Wav(name, File.ReadAllBytes(file));
				case ".prefab":
					// The prefab file's contents are ignored here, unlike Unity: the result is an
					// empty GameObject named after the file.
					return EngineHost.Prefab(() => new GameObject(name));
				case ".asset":
					return Asset(name, File.ReadAllText(file));
				default:
					return new TextAsset(File.ReadAllText(file)) { name = name };
			}
		}

		// A ScriptableObject asset, its own main asset as in Unity. Here plain JSON: "m_Script" names the
		// class, the other members set its public fields.
		static Object Asset(string name, string json)
		{
			JsonElement root = JsonDocument.Parse(json).RootElement;
			string className = root.GetProperty("m_Script").GetString();
			Type type = Object.TypeNamed(className, typeof(ScriptableObject));
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			asset.name = name;
			foreach (JsonProperty p in root.EnumerateObject())
			{
				FieldInfo field = type.GetField(p.Name);
				if (field != null) field.SetValue(asset, p.Value.Deserialize(field.FieldType));
			}
			return asset;
		}

		// Reads the length of a PCM WAV file from its header.
		static AudioClip Wav(string name, byte[] data)
		{
			int channels = BitConverter.ToInt16(data, 22), rate = BitConverter.ToInt32(data, 24), bits = BitConverter.ToInt16(data, 34);
			int pos = 12, size = 0;
			while (pos + 8 <= data.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
				size = BitConverter.ToInt32(data, pos + 4);
				if (id == "data") break;
				pos += 8 + size;
			}
			return AudioClip.Create(name, size / (channels * bits / 8), channels, rate, false);
		}

		/// <summary>
		/// Unloads nothing here, unlike Unity; it only returns a new AsyncOperation.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
