// Stand-in for Unity's engine services: Camera, colliders and Physics, Screen, Time, Input, Application, PlayerPrefs, Resources, Debug, audio, assets, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public bool orthographic = true;
		public float orthographicSize = 1, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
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
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 c = transform.position; Vector2 m = pixelRect.center; return new Vector3(p.x - c.x + m.x, p.y - c.y + m.y, p.z - c.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { Vector3 c = transform.position; Vector2 m = pixelRect.center; return new Vector3(p.x - m.x + c.x, p.y - m.y + c.y, p.z + c.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { Rect r = pixelRect; return ScreenToWorldPoint(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, -farClipPlane)), transform.forward); }
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
	}

	public class Collider : Component {
		internal bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			float d;
			hitInfo = new RaycastHit();
			if (!enabledValue || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo.collider = this; hitInfo.distance = d; hitInfo.point = ray.GetPoint(d);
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
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(new Ray(origin, direction), float.PositiveInfinity, -1); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(new Ray(origin, direction), distance, -1); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, -1); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) {
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (GameObject go in Engine.objects) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>()) { RaycastHit h; if (c.Raycast(ray, out h, distance)) l.Add(h); }
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
			RaycastHit[] a = RaycastAll(ray, distance, layerMask);
			hit = a.Length > 0 ? a[0] : new RaycastHit();
			return a.Length > 0;
		}
	}

	public static class Screen {
		internal static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get { return 160f; } }
		public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
		internal static void Reset() { w = 1280; h = 720; autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true; }
	}

	public static class Time {
		public static float time { get { return Engine.frame / 30f; } }
		public static float deltaTime { get { return 1f / 30f; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get { return Engine.frame; } }
		public static float timeScale = 1;
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, End = 279, Menu = 319, Mouse0 = 323
	}

	public static class Input {
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKey(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return false; }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static bool GetMouseButton(int b) { return false; }
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application {
		internal static string pendingLevel, loaded = "";
		internal static bool quitRequested;
		public static string loadedLevelName { get { return loaded; } }
		public static int loadedLevel { get { return Engine.LevelIndex(loaded); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Engine.DataPath; } }
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name) { pendingLevel = name; return new AsyncOperation(); }
		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		public static void CaptureScreenshot(string filename, int superSize) {
			Console.WriteLine("screenshot " + Path.Combine(Engine.DataPath, filename) + " (" + Screen.width * Math.Max(1, superSize) + "x" + Screen.height * Math.Max(1, superSize) + ")");
		}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return Application.pendingLevel == null; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation = true;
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
		public static void DeleteKey(string key) { P.Remove(key); }
		public static void DeleteAll() { P.Clear(); }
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
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
		public override string ToString() { return content; }
	}

	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static Object Load(string path, Type systemTypeInstance) {
			string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object) || !File.Exists(f)) return null;
			TextAsset t = new TextAsset(File.ReadAllText(f));
			t.name = Path.GetFileName(path);
			return t;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
	}

	public static class Debug {
		static StreamWriter log;
		static void Write(string s) {
			try {
				if (log == null) {
					Directory.CreateDirectory(Engine.DataPath);
					log = new StreamWriter(Path.Combine(Engine.DataPath, "log.txt"), true);
					log.AutoFlush = true;
				}
				log.WriteLine(s);
			} catch (Exception) { }
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Errors++; Write("Error: " + message); Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.Errors++; Write("Exception: " + e); Console.Error.WriteLine("Exception: " + e); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop, playOnAwake = true;
		int playFrame = -1;
		public bool isPlaying { get { return playFrame == Engine.frame; } }
		public void Play() {
			if (AudioListener.volume <= 0) return;
			Console.WriteLine("play " + (clip != null ? clip.name : name));
			playFrame = Engine.frame;
		}
		public void PlayOneShot(AudioClip c) { if (AudioListener.volume > 0) Console.WriteLine("play " + (c != null ? c.name : name)); }
		public void Stop() { playFrame = -1; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class Font : Object { }
	public class Texture : Object {
		public int width = 256, height = 256;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Material : Object {
		public Texture mainTexture;
		public Color color = Color.white;
	}
	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = Color.gray;
		public Rect pixelInset;
	}

	public class AndroidJavaObject : IDisposable {
		protected string className;
		Dictionary<string, object> fields = new Dictionary<string, object>();
		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			if (className == "android.util.DisplayMetrics") {
				fields["density"] = 1f; fields["densityDpi"] = 160; fields["widthPixels"] = Screen.width; fields["heightPixels"] = Screen.height;
				fields["xdpi"] = 160f; fields["ydpi"] = 160f; fields["scaledDensity"] = 1f;
			}
		}
		public T Get<T>(string fieldName) { object v; return fields.TryGetValue(fieldName, out v) ? (T)Convert.ChangeType(v, typeof(T)) : default(T); }
		public void Set<T>(string fieldName, T val) { fields[fieldName] = val; }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
		public void Call(string methodName, params object[] args) {
			if (methodName == "getMetrics" && args.Length == 1 && args[0] is AndroidJavaObject) {
				AndroidJavaObject m = new AndroidJavaObject("android.util.DisplayMetrics");
				foreach (KeyValuePair<string, object> e in m.fields) ((AndroidJavaObject)args[0]).fields[e.Key] = e.Value;
			}
		}
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { }
		static T Answer<T>(string member, object[] args) {
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
			if (typeof(T) == typeof(float)) return (T)(object)1f;
			if (typeof(T) == typeof(int)) return (T)(object)(member.IndexOf("dpi", StringComparison.OrdinalIgnoreCase) >= 0 ? 160 : 0);
			if (typeof(T) == typeof(string)) return (T)(object)"";
			return default(T);
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
