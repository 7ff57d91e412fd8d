// Stand-in for the Unity engine (UnityEngine): input, time, screen, PlayerPrefs, Random, Debug, Application, Resources,
// and rendering, animation and sound components that hold their state and draw or play nothing.
// Not Unity: a plain replacement so the game's scripts run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds input, time and settings in static fields that the host sets and the frame loop clears
	/// or advances, and gives the rendering, animation and sound components stored state only,
	/// where Unity draws and plays.
	/// </summary>
	public enum KeyCode { None, Space, Escape, Return }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static Vector3 mouse;
		internal static Touch[] touchList = new Touch[0];

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Only button 0 is reported, unlike Unity, which tracks buttons 0 to 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static Vector3 mousePosition => touchList.Length > 0 ? (Vector3)touchList[0].position : mouse;
		public static int touchCount => touchList.Length;
		public static Touch[] touches => touchList.ToArray();
		public static Touch GetTouch(int index) => touchList[index];

		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = false;
			touchList = touchList.Where(t => t.phase != TouchPhase.Ended)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly fixedDeltaTime here, whereas Unity's deltaTime is the measured
		/// frame time.
		/// </summary>
		public static float deltaTime => fixedDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float time;
		public static int frameCount;
	}

	// Kept in a plain file (one "key<TAB>i|s<TAB>value" a line) when File is set, so a second run sees the first run's values.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static string File
		{
			get => file;
			set
			{
				file = value;
				values.Clear();
				if (file != null && System.IO.File.Exists(file))
					foreach (string line in System.IO.File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length == 2) values[p[0]] = p[1];
					}
			}
		}

		static void Set(string key, string value)
		{
			// Every changed value rewrites the whole file at once; Unity writes prefs to disk only
			// on Save or on quitting.
			if (values.TryGetValue(key, out string old) && old == value) return;
			values[key] = value;
			Save();
		}

		public static void Save()
		{
			if (file != null) System.IO.File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, (value ?? "").Replace('\t', ' ').Replace('\n', ' '));
		public static bool HasKey(string key) => values.ContainsKey(key);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set => rng = new System.Random(value); }
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
	}

	// The requests a scene makes of the program that hosts it are recorded here for the host to act on.
	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel;
		public static string requestedLevel, openedURL;
		public static bool quitRequested;

		public static void LoadLevel(int level) => requestedLevel = level.ToString();
		public static void LoadLevel(string name) => requestedLevel = name;
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { requestedLevel = name; return new AsyncOperation(); }
		public static void Quit() => quitRequested = true;
		public static void OpenURL(string url) => openedURL = url;
	}

	public class YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	// What the host registered under each path: the game's prefabs and blank placeholders for its art.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
		public static Object Load(string path, Type type) => Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
		public static T[] LoadAll<T>(string path) where T : Object => assets.Where(kv => kv.Key.StartsWith(path + "/")).Select(kv => kv.Value).OfType<T>().ToArray();
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color = Color.white;
		public void SetTexture(string property, Texture texture) => textures[property] = texture;
		public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		public Material[] materials { get => mats.ToArray(); set => mats = value.ToArray(); }
		public Material material
		{
			get { if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer { }
	public class TextMesh : Component { public string text = ""; }
	public class GUITexture : Behaviour { public Texture texture; public Color color = Color.white; }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public class AnimationState { public string name; public float speed = 1, time; public bool enabled; public WrapMode wrapMode; }

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;
		/// <summary>
		/// An unknown name gets a new empty state here, so Play never returns false; Unity gives
		/// null and false for clips the component does not hold.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };
		public bool Play(string name) { Stop(); this[name].enabled = true; return true; }
		public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.enabled;
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public void Stop() { foreach (AnimationState s in states.Values) s.enabled = false; }
		public System.Collections.IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, minDistance = 1, dopplerLevel = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
