/*
 * Keeps leaderboard tables and reports match results to a web server. The public result methods
 * start AddPoints. It posts a form with the user, a signed point change, a result type code and
 * StaticData.hash, and retries until the request comes back without an error. UpdateScores starts
 * a coroutine that downloads the scores and rebuilds four periods (global, daily, weekly, monthly)
 * of three parallel lists each, which the getters return. The object survives scene loads and
 * registers itself in StaticData.scoreManager when it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour {

	/// <summary>
	/// Point changes for each result; a negative change is capped in AddPoints so it takes away at
	/// most the current score of StaticData.user.
	/// </summary>
	private const int pointsToWinner = 100;
	private const int pointsToLoser = -50;
	private const int pointsToDraw = 50;
	private const int pointsToDisconnect = -50;

	/// <summary>
	/// Result codes sent as score_type, one for each public result method.
	/// </summary>
	private const int typeWinner = 1;
	private const int typeLoser = 2;
	private const int typeDraw = 3;
	private const int typeDisconnect = 4;

	/// <summary>
	/// For each period the three lists are parallel: index i of the users, scores and total scores
	/// lists describes the same entry, in the order the server sent them.
	/// </summary>
	private List<string> globalUsers = new List<string>();
	private List<int> globalScores = new List<int>();
	private List<int> globalTotalScores = new List<int>();

	private List<string> dailyUsers = new List<string>();
	private List<int> dailyScores = new List<int>();
	private List<int> dailyTotalScores = new List<int>();

	private List<string> weeklyUsers = new List<string>();
	private List<int> weeklyScores = new List<int>();
	private List<int> weeklyTotalScores = new List<int>();

	private List<string> monthlyUsers = new List<string>();
	private List<int> monthlyScores = new List<int>();
	private List<int> monthlyTotalScores = new List<int>();

	void Awake(){
		// Keeps the manager alive across scene loads, so StaticData.scoreManager keeps pointing at
		// a live object.
		DontDestroyOnLoad(gameObject);
	}

	void Start(){
		StaticData.scoreManager = this;
	}

	public void UserWin(User user){
		// Every result posted from these methods sends an id_item of 0.
		StartCoroutine (AddPoints (user, pointsToWinner, typeWinner, 0));
	}

	public void UserLose(User user){
		StartCoroutine (AddPoints (user, pointsToLoser, typeLoser, 0));
	}

	public void UserDraw(User user){
		StartCoroutine (AddPoints (user, pointsToDraw, typeDraw, 0));
	}

	public void UserDisconnect(User user){
		StartCoroutine (AddPoints (user, pointsToDisconnect, typeDisconnect, 0));
	}

	public void UpdateScores(){
		StartCoroutine (UpdateScoresDelay ());
	}	

	/// <summary>
	/// The getters return the live list objects. UpdateScoresDelay assigns new lists instead of
	/// clearing the old ones, so a reference taken before a refresh keeps the old data.
	/// </summary>
	public List<string> getGlobalUsers(){
		return globalUsers;
	}

	public List<int> getGlobalScores(){
		return globalScores;
	}

	public List<int> getGlobalTotalScores(){
		return globalTotalScores;
	}

	public List<string> getDailyUsers(){
		return dailyUsers;
	}

	public List<int> getDailyScores(){
		return dailyScores;
	}

	public List<int> getDailyTotalScores(){
		return dailyTotalScores;
	}

	public List<string> getWeeklyUsers(){
		return weeklyUsers;
	}

	public List<int> getWeeklyScores(){
		return weeklyScores;
	}

	public List<int> getWeeklyTotalScores(){
		return weeklyTotalScores;
	}

	public List<string> getMonthlyUsers(){
		return monthlyUsers;
	}

	public List<int> getMonthlyScores(){
		return monthlyScores;
	}

	public List<int> getMonthlyTotalScores(){
		return monthlyTotalScores;
	}

	IEnumerator UpdateScoresDelay(){
		WWWForm wwwform = new WWWForm ();
		wwwform.AddField ("hash", StaticData.hash);
		WWW www = new WWW (StaticData.url + StaticData.urlGetScores, wwwform);
		yield return www;

		// Retries at once, with no wait between attempts, until a request comes back without an
		// error; parsing is reached only after that.
		while (www.error != null) {
			www = new WWW (StaticData.url + StaticData.urlGetScores,wwwform);
			yield return www;
		}

		// The first top-level element holds four arrays in order: global, daily, weekly and
		// monthly; each entry's first child lists name, score and total score.
		JSONObject obj = new JSONObject(www.text);
		JSONObject users = obj.list[0];
		JSONObject users_global = users.list[0];
		JSONObject users_daily = users.list[1];
		JSONObject users_weekly = users.list[2];
		JSONObject users_monthly = users.list[3];

		// New lists are built only after a download succeeds, so the previous data stays readable
		// while requests are retried.
		globalUsers = new List<string> ();
		dailyUsers = new List<string>();
		weeklyUsers = new List<string>();
		monthlyUsers = new List<string>();

		globalScores = new List<int>();
		dailyScores = new List<int>();
		weeklyScores = new List<int>();
		monthlyScores = new List<int>();

		globalTotalScores = new List<int>();
		dailyTotalScores = new List<int>();
		weeklyTotalScores = new List<int>();
		monthlyTotalScores = new List<int>();



		foreach(JSONObject j in users_global.list){			
			JSONObject user = j.list[0];
			globalUsers.Add(user.list[0].str);
			// JSON numbers arrive as floats, so scores are rounded to int; for example 149.6
			// becomes 150.
			globalScores.Add (Mathf.RoundToInt(user.list[1].n));
			globalTotalScores.Add(Mathf.RoundToInt(user.list[2].n));
		}
		foreach(JSONObject j in users_daily.list){			
			JSONObject user = j.list[0];
			dailyUsers.Add(user.list[0].str);
			dailyScores.Add (Mathf.RoundToInt(user.list[1].n));
			dailyTotalScores.Add(Mathf.RoundToInt(user.list[2].n));
		}
		foreach(JSONObject j in users_weekly.list){
			
			JSONObject user = j.list[0];
			weeklyUsers.Add(user.list[0].str);
			weeklyScores.Add (Mathf.RoundToInt(user.list[1].n));
			weeklyTotalScores.Add(Mathf.RoundToInt(user.list[2].n));
		}
		foreach(JSONObject j in users_monthly.list){			
			JSONObject user = j.list[0];
			monthlyUsers.Add(user.list[0].str);
			monthlyScores.Add (Mathf.RoundToInt(user.list[1].n));
			monthlyTotalScores.Add(Mathf.RoundToInt(user.list[2].n));
		}
	}

	/// <summary>
	/// Posts one score change for user, with type being one of the type constants; nothing is sent
	/// while StaticData.canReceivePoints is false.
	/// </summary>
	IEnumerator AddPoints(User user, int points, int type, int id_item){
		if (StaticData.canReceivePoints) {
			// A negative change is capped at the current score of StaticData.user: with -50 and a
			// score of 30, points becomes -30; with a score of 80 it stays -50.
			if (points < 0) {
				if (StaticData.user.getScore () < points * -1) {
					points = StaticData.user.getScore () * -1;
				}
			}
			WWWForm wwwform = new WWWForm ();

			wwwform.AddField ("username", user.getUser ());
			wwwform.AddField ("score", points);
			wwwform.AddField ("id_user", user.getId ());
			wwwform.AddField ("score_type", type);
			wwwform.AddField ("id_item", id_item);
			wwwform.AddField ("hash", StaticData.hash);

			WWW www = new WWW (StaticData.url + StaticData.urlScore, wwwform);
			yield return www;

			while (www.error != null) {
				// Unlike UpdateScoresDelay, this waits one second before each retry.
				yield return new WaitForSeconds(1f);
				www = new WWW (StaticData.url + StaticData.urlScore, wwwform);
				yield return www;
			}

			// The server answers "1" on success; any other body is sent as an error event and
			// logged.
			if (www.text != "1") {
				GA.API.Error.NewEvent(GA_Error.SeverityType.error, www.error + " - " + www.text);
				Debug.LogError(www.text);
			}
		}
	}
}
