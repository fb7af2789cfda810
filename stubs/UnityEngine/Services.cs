// Stand-in for Unity's engine services: Camera, colliders and Physics, Screen, Time, Input, Application, PlayerPrefs, Resources, Debug, audio, assets, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public static Camera[] allCameras {
			get {
				List<Camera> l = new List<Camera>();
				foreach (GameObject go in Engine.objects) if (go.activeInHierarchy) foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) l.Add(c);
				return l.ToArray();
			}
		}
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		/// <summary>
		/// Only offsets by camera position and screen centre, with no rotation or perspective,
		/// unlike Unity's projection through the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 c = transform.position; Vector2 m = pixelRect.center; return new Vector3(p.x - c.x + m.x, p.y - c.y + m.y, p.z - c.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { Vector3 c = transform.position; Vector2 m = pixelRect.center; return new Vector3(p.x - m.x + c.x, p.y - m.y + c.y, p.z + c.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { Rect r = pixelRect; return ScreenToWorldPoint(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z)); }
		public Ray ViewportPointToRay(Vector3 v) { return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, -1000f)), transform.forward); }
	}

	public class Collider : Component {
		internal bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			float d;
			hitInfo = new RaycastHit();
			// Tests the axis-aligned bounds box, not the collider's exact shape as Unity does.
			if (!enabledValue || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo.collider = this; hitInfo.distance = d;
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 e = size * 0.5f;
				for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public static class Physics {
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) {
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy) foreach (Collider c in go.GetComponents<Collider>()) { RaycastHit h; if (c.Raycast(ray, out h, float.PositiveInfinity)) l.Add(h); }
			// Unity's RaycastAll gives hits in no set order, while this stub sorts them nearest
			// first.
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
	}

	public static class Screen {
		internal static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
		internal static void Reset() { w = 1280; h = 720; autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true; }
	}

	public static class Time {
		/// <summary>
		/// Time moves a fixed 1/30 second per engine frame, not Unity's real elapsed time, so frame
		/// 90 gives 3 seconds.
		/// </summary>
		public static float time { get { return Engine.frame / 30f; } }
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32 }

	public static class Input {
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application {
		internal static string pendingLevel, loaded = "";
		internal static bool quitRequested;
		public static string loadedLevelName { get { return loaded; } }
		/// <summary>
		/// Always reports the Linux player and English, unlike Unity, which reports the real host.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void LoadLevelAsync(string name) { pendingLevel = name; }
		public static void Quit() { quitRequested = true; }
		/// <summary>
		/// Prints to the console instead of opening the URL, and below instead of writing a
		/// screenshot file as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
		public static void CaptureScreenshot(string filename, int superSize) {
			Console.WriteLine("screenshot " + Path.Combine(Engine.DataPath, filename) + " (" + Screen.width * Math.Max(1, superSize) + "x" + Screen.height * Math.Max(1, superSize) + ")");
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static string FilePath { get { return Path.Combine(Engine.DataPath, "playerprefs.txt"); } }
		static Dictionary<string, object> P { get { if (prefs == null) Load(); return prefs; } }
		public static void Load() {
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				int i; float f;
				if (p[0] == "i" && int.TryParse(v, out i)) prefs[k] = i;
				else if (p[0] == "f" && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) prefs[k] = f;
				else if (p[0] == "s") prefs[k] = v;
			}
		}
		internal static void Clear() { prefs = new Dictionary<string, object>(); }
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> e in P) {
				string t = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = e.Value is float ? ((float)e.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : e.Value.ToString();
				lines.Add(t + "\t" + Uri.EscapeDataString(e.Key) + "\t" + Uri.EscapeDataString(v));
			}
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllLines(FilePath, lines);
		}
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return P.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return P.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return P.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { P[key] = value; }
		public static void SetFloat(string key, float value) { P[key] = value; }
		public static void SetString(string key, string value) { P[key] = value ?? ""; }
	}

	public class TextAsset : Object {
		string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}

	public static class Resources {
		public static Object Load(string path, Type systemTypeInstance) {
			string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			// Reads only a .txt file from a Resources folder beside the program and gives null for
			// other types, while Unity loads any built resource asset.
			if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object) || !File.Exists(f)) return null;
			TextAsset t = new TextAsset(File.ReadAllText(f));
			t.name = Path.GetFileName(path);
			return t;
		}
	}

	public static class Debug {
		static StreamWriter log;
		static string logDir;
		static void Write(string s) {
			try {
				if (log == null || logDir != Engine.DataPath) {
					if (log != null) log.Dispose();
					logDir = Engine.DataPath;
					Directory.CreateDirectory(logDir);
					log = new StreamWriter(Path.Combine(logDir, "log.txt"), true);
					log.AutoFlush = true;
				}
				log.WriteLine(s);
			} catch (Exception) { }
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.Errors++; Write("Error: " + message); Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Engine.Errors++; Write("Exception: " + e); Console.Error.WriteLine("Exception: " + e); }
	}

	public class AudioSource : Behaviour {
		int playFrame = -1;
		/// <summary>
		/// True only in the frame Play ran, while Unity keeps it true as the clip plays.
		/// </summary>
		public bool isPlaying { get { return playFrame == Engine.frame; } }
		public void Play() {
			if (AudioListener.volume <= 0) return;
			Console.WriteLine("play " + name);
			playFrame = Engine.frame;
		}
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public enum FontStyle { Normal }
	public class Font : Object { }
	public class Texture : Object { }
	public class GUITexture : Behaviour { }

	public class AndroidJavaObject {
		Dictionary<string, object> fields = new Dictionary<string, object>();
		/// <summary>
		/// Class name and arguments are ignored, and calls reach no Java code, unlike Unity's
		/// bridge.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { }
		public T Get<T>(string fieldName) { object v; return fields.TryGetValue(fieldName, out v) ? (T)Convert.ChangeType(v, typeof(T)) : default(T); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public void Call(string methodName, params object[] args) {
			// Only getMetrics has an effect, storing density 1 on the first argument.
			if (methodName != "getMetrics") return;
			((AndroidJavaObject)args[0]).fields["density"] = 1f;
		}
		static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
