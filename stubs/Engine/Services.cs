// Stand-in for the Unity engine's services: Application, Time, Input, Screen, SystemInfo,
// PlayerPrefs (kept in a file), Resources (blank named textures, host-registered prefabs), Debug,
// and WWW/WWWForm (real form-encoded HTTP posts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer,
		WP8Player, BB10Player
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation(name);
			Engine.pendingAsync = op;
			return op;
		}

		public static void OpenURL(string url) { Engine.Print("url " + url); }

		public static void Quit()
		{
			Engine.quitRequested = true;
			Engine.Print("quit");
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Advance(float step)
		{
			deltaTime = step;
			time += step;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }
	}

	public enum KeyCode { None, A, Escape, Home, Menu, Space, Return }

	/// <summary>Fed by the host: one finger or the mouse, two-finger touches and keys.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get; set; }
		static bool buttonDown, buttonUp;
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static void PressMouse(Vector3 position)
		{
			mousePosition = position;
			buttonDown = true;
		}

		public static void ReleaseMouse(Vector3 position)
		{
			mousePosition = position;
			buttonUp = true;
		}

		public static void PressKey(KeyCode key)
		{
			held.Add(key);
			pressed.Add(key);
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

		/// <summary>A press lasts one frame, and a typed key is let go after it.</summary>
		internal static void EndFrame()
		{
			buttonDown = false;
			buttonUp = false;
			pressed.Clear();
			held.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool fullScreen { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>This machine's memory in megabytes.</summary>
		public static int systemMemorySize
		{
			get
			{
				foreach (string line in File.ReadAllLines("/proc/meminfo"))
					if (line.StartsWith("MemTotal:"))
						return (int)(long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
				return 0;
			}
		}

		/// <summary>No graphics card here.</summary>
		public static int graphicsMemorySize { get { return 0; } }
	}

	public static class PlayerPrefs
	{
		public static string FilePath = Path.Combine(Path.GetTempPath(), "playerprefs.json");
		static Dictionary<string, JsonElement> values;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath) && new FileInfo(FilePath).Length > 0
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each set rewrites the whole file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save is called or the application quits.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		public static int GetInt(string key, int defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Resources
	{
		static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		public static Object Load(string path) { return Engine.LoadPrefab(path); }

		public static Object Load(string path, Type type)
		{
			if (type != typeof(Texture2D))
				return Load(path);
			Texture2D texture;
			// Any path yields a blank texture here, made once and kept for that path, while
			// Unity's Resources.Load returns null where no asset exists at the path.
			if (!textures.TryGetValue(path, out texture))
			{
				texture = new Texture2D(0, 0);
				texture.name = path.Substring(path.LastIndexOf('/') + 1);
				textures[path] = texture;
			}
			return texture;
		}
	}

	public static class Debug
	{
		/// <summary>Every logged line goes here too (the in-game log viewer listens).</summary>
		public static event Action<string> Logged;

		public static void Log(object message) { Write("log " + message); }
		public static void LogError(object message) { Write("error " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static void Write(string line)
		{
			Engine.Print(line);
			Logged?.Invoke(line);
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	/// <summary>Posts its form for real in the background; a coroutine that yields it waits for the reply.</summary>
	public sealed class WWW : YieldInstruction
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		string replyText = string.Empty;
		string replyError;

		public WWW(string url, WWWForm form)
		{
			task = Send(url, new FormUrlEncodedContent(form.fields));
		}

		async Task Send(string url, HttpContent content)
		{
			try
			{
				HttpResponseMessage reply = await client.PostAsync(url, content).ConfigureAwait(false);
				replyText = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!reply.IsSuccessStatusCode)
					replyError = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e)
			{
				replyError = e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { task.Wait(); return replyText; } }
		public string error { get { task.Wait(); return replyError; } }

		/// <summary>The simulated clock waits for the network, so a reply always lands on the next frame.</summary>
		internal override bool Finished()
		{
			task.Wait(TimeSpan.FromSeconds(15));
			return true;
		}
	}
}
