// Stand-in for the game's web account server: a small HTTP server on 127.0.0.1 (a free port) that
// keeps users, score history, friendships and owned items in memory and answers every endpoint
// from that state, with form fields and replies in the formats the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class AccountServer : IDisposable
{
	public class Account
	{
		public int id;
		public string user, pass, email;
		public int score, coins;
		public List<string> teams = new List<string>();
		public List<string> stadiums = new List<string>();
		public Dictionary<string, int> specials = new Dictionary<string, int>();
	}

	class Friendship
	{
		public int from, to;
		public bool accepted;
	}

	readonly HttpListener listener = new HttpListener();
	readonly object gate = new object();
	readonly List<Account> accounts = new List<Account>();
	readonly List<Friendship> friendships = new List<Friendship>();
	readonly List<(int id, int points, DateTime when)> scoreLog = new List<(int, int, DateTime)>();

	public string LastVersion;
	/// <summary>The server's clock, which dates the points that score.php adds.</summary>
	public Func<DateTime> Clock = () => DateTime.UtcNow;
	public string Url { get; private set; }

	public AccountServer(string lastVersion)
	{
		LastVersion = lastVersion;
		// Port 0 lets the system pick a free port. The probe is stopped at once so that
		// HttpListener can bind the same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public Account Find(string user)
	{
		// The lock is needed because the Serve thread changes the account list while a test calls
		// this method.
		lock (gate)
			return accounts.Find(a => string.Equals(a.user, user, StringComparison.OrdinalIgnoreCase));
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			// GetContext throws once Dispose has closed the listener, and that ends this thread.
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string body;
			try { body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd(); }
			catch (Exception) { continue; }
			Dictionary<string, string> form = new Dictionary<string, string>();
			// A pair without '=' maps its key to an empty string. A key that repeats keeps its
			// last value.
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			string reply;
			lock (gate)
				reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), form);
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			// A request still open when the listener closes can no longer be answered.
			try
			{
				context.Response.ContentType = "text/plain";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}
	}

	/// <summary>
	/// A missing field reads as an empty string. Number turns a missing or non-numeric field into
	/// 0.
	/// </summary>
	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : string.Empty;
	}

	static int Number(Dictionary<string, string> form, string key)
	{
		int value;
		return int.TryParse(Field(form, key), out value) ? value : 0;
	}

	static string Json(object value) { return JsonSerializer.Serialize(value); }

	Account ById(Dictionary<string, string> form)
	{
		int id = Number(form, "id_user");
		return accounts.Find(a => a.id == id);
	}

	string Answer(string endpoint, Dictionary<string, string> form)
	{
		switch (endpoint)
		{
			case "get_settings.php":
				return Json(new { settings = new { version = LastVersion } });
			case "signup.php":
				return Signup(Field(form, "user"), Field(form, "pass"), Field(form, "email"));
			case "login.php":
				Account login = FindUnlocked(Field(form, "user"));
				// An unknown user and a wrong password both give "0". The name is matched ignoring
				// case, and the password must match exactly.
				return login == null || login.pass != Field(form, "pass") ? "0" : UserJson(login);
			case "user.php":
				Account user = FindUnlocked(Field(form, "user"));
				return user == null ? "0" : UserJson(user);
			case "get_scores.php":
				return Scores();
			case "friendship.php":
				return Friends(ById(form), Field(form, "username"), Number(form, "friendship_type"));
			case "storeitems.php":
				return Items(ById(form));
			case "coins.php":
				return Coins(ById(form), Number(form, "coins"), Number(form, "coins_type"), Field(form, "item"));
			case "score.php":
				Account scorer = ById(form);
				if (scorer == null)
					return "0";
				// The change is clamped so the score never drops below zero. For example, a score
				// of 150 with a change of -400 applies only -150.
				int points = Math.Max(Number(form, "score"), -scorer.score);
				scorer.score += points;
				// The log keeps the clamped points, so the period rankings add up what was
				// actually applied.
				scoreLog.Add((scorer.id, points, Clock()));
				return "1";
			case "useitem.php":
				Account owner = ById(form);
				int left;
				string item = Field(form, "item");
				if (owner == null || !owner.specials.TryGetValue(item, out left) || left <= 0)
					return "0";
				owner.specials[item] = left - 1;
				return "1";
		}
		return "0";
	}

	Account FindUnlocked(string user)
	{
		return accounts.Find(a => string.Equals(a.user, user, StringComparison.OrdinalIgnoreCase));
	}

	static string UserJson(Account a)
	{
		// All numbers go out as JSON strings, not as JSON numbers.
		return Json(new { id = a.id.ToString(), user = a.user, score = a.score.ToString(), coins = a.coins.ToString() });
	}

	string Signup(string user, string pass, string email)
	{
		// A name made only of spaces is refused, but any non-empty password is accepted.
		if (user.Trim().Length == 0 || pass.Length == 0)
			return "0";
		if (FindUnlocked(user) != null)
			return "2";
		// Accounts are never removed, so Count + 1 gives unique ids that start at 1.
		accounts.Add(new Account { id = accounts.Count + 1, user = user, pass = pass, email = email });
		return "1";
	}

	string Scores()
	{
		DateTime now = Clock();
		// Only points logged strictly within the last `days` days are summed, and accounts with no
		// such entries are left out. Points dated 10 days back count for monthly but not for
		// weekly.
		Func<int, object[]> period = days => accounts
			.Select(a => new { a, points = scoreLog.Where(s => s.id == a.id && s.when > now.AddDays(-days)).ToList() })
			.Where(x => x.points.Count > 0)
			.Select(x => new { x.a, score = x.points.Sum(p => p.points) })
			.OrderByDescending(x => x.score)
			.Select(x => (object)new { user = new { user = x.a.user, score = x.score, total = x.a.score } })
			.ToArray();
		object[] global = accounts.OrderByDescending(a => a.score)
			.Select(a => (object)new { user = new { user = a.user, score = a.score, total = a.score } }).ToArray();
		return Json(new { scores = new { global, daily = period(1), weekly = period(7), monthly = period(30) } });
	}

	string Friends(Account me, string username, int type)
	{
		if (me == null)
			return "0";
		if (type == 1)
		{
			Func<int, object> entry = id => new { user = new { id, user = accounts.Find(a => a.id == id).user } };
			return Json(new
			{
				users = new
				{
					friends = friendships.Where(f => f.accepted && (f.from == me.id || f.to == me.id)).Select(f => entry(f.from == me.id ? f.to : f.from)).ToArray(),
					invited = friendships.Where(f => !f.accepted && f.from == me.id).Select(f => entry(f.to)).ToArray(),
					requests = friendships.Where(f => !f.accepted && f.to == me.id).Select(f => entry(f.from)).ToArray()
				}
			});
		}
		Account other = FindUnlocked(username);
		if (other == null || other == me)
			return "0";
		Friendship existing = friendships.Find(f => f.from == me.id && f.to == other.id || f.from == other.id && f.to == me.id);
		// A request from me is added once. If the pending request points to me, this call accepts
		// it. Sending my own request again changes nothing but still returns "1".
		if (type == 2)
		{
			if (existing == null)
				friendships.Add(new Friendship { from = me.id, to = other.id });
			else if (existing.to == me.id)
				existing.accepted = true;
			return "1";
		}
		// Removal works on pending and accepted links in either direction, and it returns "1" even
		// when no link exists.
		if (type == 3 && existing != null)
			friendships.Remove(existing);
		return type == 3 ? "1" : "0";
	}

	static string Items(Account a)
	{
		if (a == null)
			return "0";
		return Json(new
		{
			items = new
			{
				teams = a.teams.Select(t => new { team = new { name = t } }).ToArray(),
				stadiums = a.stadiums.Select(s => new { stadium = new { name = s } }).ToArray(),
				specials = a.specials.Select(s => new { special = new { name = s.Key, quantity = s.Value } }).ToArray()
			}
		});
	}

	static string Coins(Account a, int coins, int type, string item)
	{
		// A negative amount spends coins. The call is refused, and nothing is given, if the
		// balance would go below zero.
		if (a == null || a.coins + coins < 0)
			return "0";
		a.coins += coins;
		// Type 5 adds one to a special's count. Types 6 and 7 add a team or a stadium only once.
		// Any other type changes coins alone.
		if (type == 5)
		{
			int owned;
			a.specials.TryGetValue(item, out owned);
			a.specials[item] = owned + 1;
		}
		else if (type == 6 && !a.teams.Contains(item))
			a.teams.Add(item);
		else if (type == 7 && !a.stadiums.Contains(item))
			a.stadiums.Add(item);
		return "1";
	}

	public void Dispose()
	{
		listener.Close();
	}
}
