using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>
/// Starts the game from the host's start, as a new player would, in an assembly load context of its
/// own, so that every test begins with the scripts' statics fresh (one game per start).
/// </summary>
public sealed class TestGame : IDisposable
{
	class Context : AssemblyLoadContext
	{
		public Context() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name == "Host" || name.Name == "Game" || name.Name == "Stubs")
				return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
			return null;
		}
	}

	readonly Context context = new Context();
	readonly dynamic session;
	public readonly string Prefs;

	public TestGame(string prefs = null, params string[] options)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		Assembly host = context.LoadFromAssemblyName(new AssemblyName("Host"));
		session = Activator.CreateInstance(host.GetType("Session"), new object[] { (Action<string>)(line => { }) });
		object parsed = host.GetType("Options").GetMethod("Parse").Invoke(null, new object[] { options.Concat(new[] { "--prefs", Prefs }).ToArray() });
		session.Start((dynamic)parsed);
	}

	public List<string> Lines { get { return session.Lines; } }

	public dynamic Server { get { return session.Server; } }

	/// <summary>Runs the commands and returns the lines they printed.</summary>
	public List<string> Run(params string[] commands)
	{
		int from = Lines.Count;
		foreach (string command in commands)
			session.Run(command);
		return Lines.Skip(from).ToList();
	}

	public bool Quit { get { return session.Quit; } }

	/// <summary>A script or stand-in component on the named object, e.g. ("lock7", "StoreLock").</summary>
	public dynamic Component(string objectName, string typeName)
	{
		object go = Find(objectName);
		return go.GetType().GetMethod("GetComponent", System.Type.EmptyTypes).MakeGenericMethod(Type(typeName)).Invoke(go, null);
	}

	public Type Type(string name)
	{
		foreach (Assembly a in context.Assemblies)
		{
			Type t = a.GetType(name);
			if (t != null)
				return t;
		}
		throw new ArgumentException(name);
	}

	/// <summary>A static field or property of a script or stand-in, e.g. ("StaticData", "aiLevel").</summary>
	public dynamic Static(string type, string member)
	{
		Type t = Type(type);
		PropertyInfo p = t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		return p != null ? p.GetValue(null) : t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
	}

	public dynamic Call(string type, string method, params object[] args)
	{
		return Type(type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
	}

	/// <summary>The active object of that name in the running scene.</summary>
	public dynamic Find(string name) { return Call("UnityEngine.Engine", "Find", name); }

	/// <summary>The test's own call to the account server.</summary>
	public string Post(string endpoint, params string[] fields)
	{
		List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2)
			form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		using (HttpClient client = new HttpClient())
			return client.PostAsync((string)Server.Url + endpoint, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>An account made on the server, as the sign-up form would send it.</summary>
	public void Account(string user, string pass)
	{
		Post("signup.php", "user", user, "pass", (string)Call("StaticData", "md5", pass + user.ToLower()), "email", user + "@mail.test");
	}

	public List<string> LogIn(string user, string pass)
	{
		return Run("press StartManager PlayOnline", "wait 1", "type usernameInput " + user, "type passwordInput " + pass, "press LoginManager Login", "wait 2");
	}

	/// <summary>Single player: Easy, Brazil against China on the first stadium with these specials, then the whistle.</summary>
	public List<string> StartMatch(params int[] specials)
	{
		Run("press StartManager QuickMatch", "press StartManager Easy", "press RoomManager Brazil", "press RoomManager China",
			"press RoomManager UpdateMiniField", "press RoomManager Specials");
		foreach (int special in specials)
			Run("press " + special + " Click");
		return Run("press RoomManager Ready", "wait 10");
	}

	/// <summary>Where the named object shows on screen, in pixels.</summary>
	public float[] ScreenOf(string name)
	{
		dynamic point = Find("Main Camera").camera.WorldToScreenPoint(Find(name).transform.position);
		return new float[] { point.x, point.y };
	}

	/// <summary>Drags the named button away from the target by that many pixels and lets go.</summary>
	public List<string> Kick(string button, string toward, float pixels)
	{
		float[] from = ScreenOf(button), to = ScreenOf(toward);
		float dx = from[0] - to[0], dy = from[1] - to[1], length = (float)Math.Sqrt(dx * dx + dy * dy);
		string at = (from[0] + dx / length * pixels).ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
			+ (from[1] + dy / length * pixels).ToString(System.Globalization.CultureInfo.InvariantCulture);
		return Run("touch " + button, "move " + at, "release " + at);
	}

	public void Saw(string line, List<string> lines = null)
	{
		Assert.Contains(line, lines ?? Lines);
	}

	public void Dispose()
	{
		session.Dispose();
		context.Unload();
	}
}
