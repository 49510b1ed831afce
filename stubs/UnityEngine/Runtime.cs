// Stand-in for Unity's runtime services: Time (1/60 s a frame times timeScale), Input (set by the host),
// PlayerPrefs (kept in the file PLAYERPREFS_FILE names), Application (platform from UNITY_PLATFORM),
// Debug, Screen, SystemInfo, Cursor, WWW/WWWForm (real HTTP; WWW_SERVER redirects every request to this
// machine) and the Android Java calls (printed). Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, LinuxPlayer, WindowsPlayer, Android, IPhonePlayer, XboxOne, WSAPlayerARM, WSAPlayerX86, WSAPlayerX64 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum CursorLockMode { None, Locked, Confined }
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is dropped, whereas Unity's HeaderAttribute keeps it in its header
		/// field.
		/// </summary>
		public HeaderAttribute(string header)
		{
		}
	}

	public static class Time
	{
		static double now;
		public static float time => (float)now;
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		internal static float levelLoadTime;
		internal static float fixedAccumulator;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad => time - levelLoadTime;

		internal static void Advance()
		{
			deltaTime = Engine.frameTime * timeScale;
			now += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			now = 0;
			deltaTime = 0;
			timeScale = 1f;
			levelLoadTime = 0;
			fixedAccumulator = 0;
			frameCount = 0;
			Random.Reset();
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host sets axes, the buttons and keys pressed this frame, touches and joystick names.
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		public static string[] joystickNames = new string[0];

		/// <summary>
		/// An axis the host never set reads 0 here, while Unity throws for an axis or button name
		/// that is not set up in its input settings; GetButtonDown likewise gives false for any
		/// unknown name.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
		/// <summary>
		/// Raw and smoothed values are the same here, whereas Unity's GetAxisRaw skips the
		/// smoothing that GetAxis applies.
		/// </summary>
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static string[] GetJoystickNames() => joystickNames;

		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void PressButton(string buttonName) => buttons.Add(buttonName);
		public static void PressKey(KeyCode key) => keys.Add(key);

		public static void SetTouch(float x, float y)
		{
			touches.Clear();
			touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
		}

		public static void ClearTouches() => touches.Clear();

		internal static void EndFrame()
		{
			buttons.Clear();
			keys.Clear();
			for (int i = 0; i < touches.Count; i++)
				touches[i] = new Touch { phase = TouchPhase.Stationary, position = touches[i].position };
		}

		internal static void Reset()
		{
			axes.Clear();
			EndFrame();
			touches.Clear();
			joystickNames = new string[0];
		}
	}

	// Kept in one text file, a line a key: name, type and value, tab separated.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (string[] parts in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
					{
						string key = Uri.UnescapeDataString(parts[0]);
						string text = Uri.UnescapeDataString(parts[2]);
						values[key] = parts[1] == "int" ? int.Parse(text) : parts[1] == "float" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteAll() => Values.Clear();

		/// <summary>
		/// Nothing reaches the file unless Save is called; Unity also writes PlayerPrefs to disk
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t"
				+ (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
				+ Uri.EscapeDataString(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())));
		}

		// Forgets what is in memory, so the next use reads the file again (a new launch of the game).
		public static void Reload() => values = null;
	}

	public static class Application
	{
		/// <summary>
		/// Starts at 0 here, where Unity's default is -1.
		/// </summary>
		public static int targetFrameRate;

		public static RuntimePlatform platform =>
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Only logged: unlike Unity, no browser or app is opened.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("ERROR " + message);
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed value, Desktop whatever platform UNITY_PLATFORM gives, where Unity reports the
		/// real device.
		/// </summary>
		public static DeviceType deviceType => DeviceType.Desktop;
	}

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	// The request is made at once, so a coroutine that yields it goes on the next frame with text or error.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text { get; } = string.Empty;
		public string error { get; }
		public bool isDone => true;

		public WWW(string url, WWWForm form = null)
		{
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (!string.IsNullOrEmpty(server))
				url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
			try
			{
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null)
					request.Content = new FormUrlEncodedContent(form.fields);
				using HttpResponseMessage response = client.Send(request);
				if (response.IsSuccessStatusCode)
					text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				else
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// The answer is read whole when the request is made, so nothing is left open to release.
		public void Dispose()
		{
		}
	}

	// Android's Java bridge: nothing is started here; what would be opened is printed.
	public class AndroidJavaObject
	{
		readonly string className;
		readonly object[] arguments;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			arguments = args;
		}

		public void Call(string methodName, params object[] args) => Debug.Log(methodName + " " + string.Join(" ", args.Select(a => a.ToString())));
		public override string ToString() => arguments.Length == 0 ? className : string.Join(" ", arguments.Select(a => a.ToString()));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaClass(string className) : base(className)
		{
			this.className = className;
		}

		public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className, args);

		// A field of the class: ACTION_VIEW of an Intent is android.intent.action.VIEW; an object field is named after its class.
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)(fieldName.StartsWith("ACTION_") ? "android.intent.action." + fieldName.Substring(7) : fieldName);
			return (T)(object)new AndroidJavaObject(className + "." + fieldName);
		}
	}
}
