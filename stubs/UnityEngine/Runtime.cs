// Stand-in for the Unity engine: Time, Input, Screen, Debug, Application, PlayerPrefs (kept in a file) and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

	public static class Time {
		static double unscaled;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get { return (float) unscaled; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaled += dt;
			frameCount++;
		}

		internal static void Reset() {
			unscaled = 0;
			deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode {
		Space, A, D, S, W, X, Z, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift
	}

	public static class Input {
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<string> held = new HashSet<string>(), released = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }

		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}

		public static void SetButton(string buttonName, bool down) {
			if(down) {
				held.Add(buttonName);
			} else if(held.Remove(buttonName)) {
				released.Add(buttonName);
			}
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// A name never passed to SetButton gives false, while Unity throws for a button not set up
		/// in its input settings.
		/// </summary>
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return released.Contains(buttonName); }

		internal static void EndFrame() {
			keysDown.Clear();
			released.Clear();
		}

		internal static void Reset() {
			held.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed value; Unity reports the device's own dpi.
		/// </summary>
		public static float dpi { get { return 160f; } }
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message ?? "Null");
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
		NotReachable, ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage {
		English, Spanish
	}

	public static class Application {
		/// <summary>
		/// Fixed at true and false, unlike Unity, where these follow play mode and the editor.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	// Values are kept in a JSON object file.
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

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) {
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) {
			Values[key] = value;
			// Writes the file on every set, while Unity keeps changes in memory until Save or
			// quit.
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
