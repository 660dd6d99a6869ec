// Stand-in for the Unity engine: Time, Input, Screen, Debug, Application, PlayerPrefs (kept in a file) and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	public static class Time {
		static double scaled, unscaled;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get { return (float) scaled; } }
		public static float unscaledTime { get { return (float) unscaled; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static double timeAsDouble { get { return scaled; } }
		internal static double unscaledTimeAsDouble { get { return unscaled; } }

		internal static void Advance(float dt) {
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			scaled += deltaTime;
			unscaled += dt;
			frameCount++;
		}

		internal static void Reset() {
			scaled = unscaled = 0;
			deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}

	public static class Input {
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }

		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}

		public static void SetButton(string buttonName, bool down) {
			if(down && held.Add(buttonName)) {
				pressed.Add(buttonName);
			} else if(!down && held.Remove(buttonName)) {
				released.Add(buttonName);
			}
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return pressed.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return released.Contains(buttonName); }

		internal static void EndFrame() {
			keysDown.Clear();
			pressed.Clear();
			released.Clear();
		}

		internal static void Reset() {
			held.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen {
		public static float dpi { get { return 160f; } }
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message ?? "Null");
		}

		public static void LogFormat(string format, params object[] args) {
			Console.WriteLine(format, args);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + (message ?? "Null"));
		}

		public static void LogException(Exception exception) {
			Console.WriteLine("Error: " + exception);
		}
	}

	public enum NetworkReachability {
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	public enum RuntimePlatform {
		OSXPlayer, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application {
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static RuntimePlatform platform {
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static void Quit() {
			Engine.Quit();
		}
	}

	// Values are kept as "s:text", "i:12" or "f:0.5" in a JSON object file.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string filePath;

		public static string FilePath {
			get { return filePath ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt"; }
			set {
				filePath = value;
				values = null;
			}
		}

		internal static void Reload() {
			values = null;
		}

		static Dictionary<string, string> Values {
			get {
				if(values == null) {
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, char type) {
			string v;
			return Values.TryGetValue(key, out v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
		}

		static void Set(string key, char type, string value) {
			Values[key] = type + ":" + value;
			Save();
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) {
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue) {
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) {
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}

		public static void Save() {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}
}
