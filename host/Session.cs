using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's options: --platform NAME, --prefs FILE, --screen WIDTHxHEIGHT, --last-version VERSION
/// (the account server's newest version).
/// </summary>
public class Options
{
	public RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
	public string Prefs = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
	public string LastVersion = "0.9.19";
	public int ScreenWidth = 1280, ScreenHeight = 720;

	public static Options Parse(string[] args)
	{
		Options options = new Options();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform")
				options.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			else if (args[i] == "--prefs")
				options.Prefs = args[i + 1];
			else if (args[i] == "--screen")
			{
				string[] size = args[i + 1].Split('x');
				options.ScreenWidth = int.Parse(size[0]);
				options.ScreenHeight = int.Parse(size[1]);
			}
			else if (args[i] == "--last-version")
				options.LastVersion = args[i + 1];
			else
				throw new ArgumentException("unknown option " + args[i]);
		}
		return options;
	}
}

/// <summary>
/// One run of the game: it does the engine's part, building the scenes' objects, running the frames,
/// turning commands into the player's input and printing what the player would see and hear.
/// </summary>
public class Session : IDisposable
{
	readonly Action<string> write;
	readonly Dictionary<Component, string> shownTexts = new Dictionary<Component, string>();
	readonly Dictionary<Renderer, string> shownLooks = new Dictionary<Renderer, string>();
	AccountServer server;

	public List<string> Lines = new List<string>();
	public AccountServer Server { get { return server; } }
	public bool Quit { get { return Engine.quitRequested; } }

	public Session(Action<string> write)
	{
		this.write = write;
	}

	public void Start(Options options)
	{
		Engine.Output = Print;
		Engine.OnActiveChanged = (go, active) => Print((active ? "show " : "hide ") + go.name);
		Engine.EndOfFrame += ShowTexts;
		PlayerPrefs.FilePath = options.Prefs;
		Application.platform = options.Platform;
		Screen.width = options.ScreenWidth;
		Screen.height = options.ScreenHeight;
		server = new AccountServer(options.LastVersion);
		StaticData.url = server.Url;
		Scenes.Register();
		Engine.LoadScene("init");
		for (int i = 0; i < 900 && Application.loadedLevelName != "mainmenu"; i++)
			Engine.Frame();
		Wait(2f);
	}

	void Print(string line)
	{
		Lines.Add(line);
		write(line);
	}

	/// <summary>Shows each text mesh's and text input's text, and each renderer's texture and visibility, when they changed.</summary>
	void ShowTexts()
	{
		foreach (GameObject g in Engine.Live())
		{
			if (!g.activeInHierarchy)
				continue;
			Renderer renderer = g.GetComponent<Renderer>();
			if (renderer != null)
			{
				Texture texture = renderer.material.mainTexture;
				string look = (renderer.enabled ? "show" : "hide") + (texture == null ? string.Empty : texture.name), before;
				if (shownLooks.TryGetValue(renderer, out before) && look != before)
					Print(look.StartsWith("show") == before.StartsWith("show") ? "texture " + g.name + ": " + (texture == null ? "none" : texture.name) : look.Substring(0, 4) + " " + g.name);
				shownLooks[renderer] = look;
			}
			tk2dTextMesh mesh = g.GetComponent<tk2dTextMesh>();
			tk2dUITextInput input = g.GetComponent<tk2dUITextInput>();
			Component shownBy = (Component)mesh ?? input;
			if (shownBy == null)
				continue;
			string text = mesh != null ? mesh.text : input.Text, shown;
			if (shownTexts.TryGetValue(shownBy, out shown) ? shown == text : text == string.Empty)
				continue;
			shownTexts[shownBy] = text;
			Print((mesh != null ? "text " : "input ") + g.name + ": " + text);
		}
	}

	public void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Engine.FrameStep);
		for (int i = 0; i < frames && !Quit; i++)
			Engine.Frame();
	}

	/// <summary>Runs one command, then one frame (wait runs that much game time instead).</summary>
	public void Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "wait":
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				return;
			case "press":
				Press(words[1], words[2]);
				break;
			case "click":
				Target(words[1])?.SendMessage("OnMouseDown");
				break;
			case "type":
				GameObject input = Target(words[1]);
				if (input != null)
					input.GetComponent<tk2dUITextInput>().Text = rest.Substring(words[1].Length).Trim();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "touch":
				Input.touchCount = 1;
				Input.PressMouse(Point(words, 1));
				break;
			case "move":
				Input.mousePosition = Point(words, 1);
				break;
			case "release":
				Input.ReleaseMouse(Point(words, 1));
				Input.touchCount = 0;
				break;
			case "fingers":
				EasyTouch.Fingers = words.Length < 5 ? null : new Vector2[] { Point(words, 1), Point(words, 3) };
				Input.touchCount = words.Length < 5 ? 0 : 2;
				break;
			case "peer":
				Peers.Run(words);
				break;
			case "drop":
				PhotonNetwork.Disconnect();
				break;
			case "look":
				GameObject looked = Target(rest);
				if (looked != null)
					Print(Look(looked));
				break;
			default:
				Print("unknown command " + words[0]);
				return;
		}
		Engine.Frame();
	}

	/// <summary>The active object of that name; "NAME#2" is the second of several.</summary>
	static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), nth = 1;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			name = name.Substring(0, hash);
		foreach (GameObject g in Engine.Live())
			if (g.name == name && g.activeInHierarchy && --nth == 0)
				return g;
		return null;
	}

	GameObject Target(string name)
	{
		GameObject target = Find(name);
		if (target == null)
			Print("no object " + name);
		return target;
	}

	/// <summary>Where an object is and how it shows: place, turn, scale, shown or hidden, its camera's view, texture and text.</summary>
	static string Look(GameObject g)
	{
		Transform t = g.transform;
		Renderer renderer = g.GetComponent<Renderer>();
		string line = "look " + g.name + ": position " + Show(t.position) + " rotation " + Show(t.eulerAngles) + " scale " + Show(t.localScale)
			+ (renderer == null || renderer.enabled ? " shown" : " hidden");
		Camera camera = g.GetComponent<Camera>();
		if (camera != null)
			line += string.Format(CultureInfo.InvariantCulture, " fieldOfView {0:F1} orthographicSize {1:F3}", camera.fieldOfView, camera.orthographicSize);
		tk2dBaseSprite sprite = g.GetComponent<tk2dBaseSprite>();
		if (renderer != null && renderer.material.mainTexture != null)
			line += " texture " + renderer.material.mainTexture.name;
		else if (sprite != null && sprite.spriteName != string.Empty)
			line += " sprite " + sprite.spriteName;
		tk2dTextMesh mesh = g.GetComponent<tk2dTextMesh>();
		tk2dUITextInput input = g.GetComponent<tk2dUITextInput>();
		if (mesh != null || input != null)
			line += " text " + (mesh != null ? mesh.text : input.Text);
		return line;
	}

	static string Show(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3})", v.x, v.y, v.z);
	}

	/// <summary>Presses the button that sends message to target, where the player can see one.</summary>
	void Press(string target, string message)
	{
		foreach (GameObject g in Engine.Live())
		{
			tk2dButton button = g.GetComponent<tk2dButton>();
			if (button != null && button.targetObject != null && button.targetObject.name == target && button.messageName == message
				&& g.activeInHierarchy && (g.collider == null || g.collider.enabled) && InView(g.transform.position))
			{
				// A shown button over this one, such as a store lock on a flag, catches the press.
				foreach (Transform child in g.transform)
				{
					tk2dButton over = child.GetComponent<tk2dButton>();
					if (over != null && child.gameObject.activeInHierarchy && child.collider != null && child.collider.enabled)
						button = over;
				}
				button.targetObject.SendMessage(button.messageName);
				return;
			}
		}
		Print("no button " + target + " " + message);
	}

	/// <summary>Whether a camera of the scene shows that point.</summary>
	static bool InView(Vector3 position)
	{
		foreach (Camera camera in Camera.allCameras)
		{
			Vector3 p = camera.WorldToScreenPoint(position);
			if ((camera.orthographic || p.z > 0) && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
				return true;
		}
		return false;
	}

	/// <summary>A screen point: two numbers, or an object's name for where it shows on screen (on the UI camera where no other shows).</summary>
	static Vector3 Point(string[] words, int at)
	{
		float x;
		if (float.TryParse(words[at], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
			return new Vector3(x, float.Parse(words[at + 1], CultureInfo.InvariantCulture), 0);
		GameObject target = Find(words[at]);
		Camera shows = null;
		foreach (Camera camera in Camera.allCameras)
			if (shows == null || camera.name != "tk2dCamera")
				shows = camera;
		return target == null || shows == null ? Input.mousePosition : shows.WorldToScreenPoint(target.transform.position);
	}

	public void Dispose()
	{
		server?.Dispose();
	}
}
