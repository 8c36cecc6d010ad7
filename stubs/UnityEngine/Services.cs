// Stand-in for the Unity engine's services: Time, PlayerPrefs (in memory, saved to a file only
// where the host sets one), Application, Debug (to the console), Screen, Input, the device's
// keyboard, cameras, audio that plays nothing, particles that count their plays, textures, and WWW
// without a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledTime, realtimeSinceStartup;
		public static float timeScale = 1f;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
		}

		/// <summary>
		/// The clock moves only by the step passed here, unlike Unity's real frame time.
		/// realtimeSinceStartup simply copies unscaledTime instead of reading wall-clock time.
		/// </summary>
		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
			realtimeSinceStartup = unscaledTime;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>Where Save writes and from where the values are read; none by default.</summary>
		public static string FilePath
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if (file == null || !File.Exists(file)) return;
				foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
					values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? (object)p.Value.GetString() : p.Value.GetInt32();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			// With no FilePath set nothing is stored, unlike Unity, which always persists the
			// values on the device.
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
	public enum SystemLanguage { English, Turkish, German, French }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>What the device was last asked to open, and whether it was asked to quit.</summary>
		public static string OpenedURL;
		public static bool QuitRequested;

		public static string loadedLevelName { get { return Engine.ActiveScene; } }

		public static void LoadLevel(string name) { Engine.LoadScene(name); }

		public static void OpenURL(string url)
		{
			OpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public static class Debug
	{
		/// <summary>Every line logged since the last reset.</summary>
		public static readonly List<string> History = new List<string>();
		public static bool Echo = true;

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static void Write(string line)
		{
			History.Add(line);
			if (Echo) Console.WriteLine(line);
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		/// <summary>
		/// Always false, so no key is ever reported pressed, unlike Unity, which reports the key
		/// going down that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		/// <summary>The keyboard last opened; input sets its text and done flag.</summary>
		public static TouchScreenKeyboard Opened;
		public static bool isSupported { get { return true; } }
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			Opened = new TouchScreenKeyboard();
			Opened.text = text;
			return Opened;
		}
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspector : Attribute { }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.tag == "MainCamera") return c;
				return null;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Always false, and Play does nothing, unlike Unity, where a playing source reports true.
		/// </summary>
		public bool isPlaying { get { return false; } }

		public void Play() { }
		public void PlayOneShot(AudioClip shot) { }
	}

	public class ParticleSystem : Component
	{
		public int PlayCount;
		public void Play() { PlayCount++; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class WWW
	{
		readonly int frame = Engine.frame;

		public WWW(string url) { }

		/// <summary>
		/// Finishes on the first later frame and always reports a failed host lookup, unlike
		/// Unity's WWW, which fetches the URL.
		/// </summary>
		public bool isDone { get { return Engine.frame > frame; } }
		public string error { get { return isDone ? "Couldn't resolve host: no network" : null; } }
		public void LoadImageIntoTexture(Texture2D tex) { }
	}
}
