/*
 * Holds the game's process-wide shared state as static fields: references to the scene managers,
 * the local user and opponent, server endpoint pieces, gameplay tuning values, color codes, rank
 * thresholds, prices and the ownership tables for teams, stadiums and specials. Other classes read
 * and write these fields directly, and several managers register themselves here in their Start,
 * so a reference is only valid after its component has run. ForceResetParams restores the tuning
 * values to their declared defaults, md5 produces a lowercase hex digest, and Verify creates the
 * loading and coins managers from Resources when they are missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;

public static class StaticData
{
	// Managers
	public static LoadingManager loadingManager = null;
	public static LoginManager loginManager = null;
	public static MainMenuManager mainMenuManager = null;
	public static LobbyManager lobbyManager = null;
	public static RoomManager roomManager = null;
	public static StartManager startManager = null;
	public static SignupManager signupManager = null;
	public static StoreManager storeManager = null;
	public static ShopManager shopManager = null;
	public static ScoreManager scoreManager = null;
	public static CoinsManager coinsManager = null;
	public static ControlManager controlManager = null;
	public static HudManager hudManager = null;
	public static GoalkeeperManager goalkeeperManager = null;
	public static AudioManager audioManager = null;
	public static RankingManager rankingManager = null;
	public static FriendsManager friendsManager = null;
	public static SpecialsManager specialsManager = null;
	public static TacticalManager tacticalManager = null;

	/// <summary>
	/// user is the local player and enemy the opponent; TacticalManager creates default users for
	/// both in the singleplayer scene when they are null.
	/// </summary>
	public static User user = null;
	public static User enemy = null;

	public static GameObject playerWhoKicked = null;

	public static string version = "0.9.19";
	public static string hash = "YOUR_API_HASH";
	/// <summary>
	/// Requests are built as url plus one of the script names below, for example url +
	/// urlStoreItems in StoreManager.ValidadeItems.
	/// </summary>
	public static string url = "https://game.example/api/";
	public static string urlSignup = "signup.php";
	public static string urlLogin = "login.php";
	public static string urlScore = "score.php";
	public static string urlCoins = "coins.php";
	public static string urlUser = "user.php";
	public static string urlSettings = "get_settings.php";
	public static string urlGetScores = "get_scores.php";
	public static string urlFriendship = "friendship.php";
	public static string urlStoreItems = "storeitems.php";
	public static string urlUseItem = "useitem.php";

	public static bool canReceivePoints = false;

	public static string level = string.Empty;
	public static bool shouldFinishLoading = false;
	public static float loadingSpeed = 3;

	/// <summary>
	/// Together these flags give three modes: quick match is single-player and not training,
	/// training is training and not single-player, and online is neither. StoreLock and
	/// StoreManager branch on this pair.
	/// </summary>
	public static bool isSinglePlayer = true;
	public static bool isTraining = false;

	public static bool isOut = false;
	public static bool isGoal = false;
	public static bool touchedBallAfterReset = false;
	/// <summary>
	/// Gameplay tuning values; ForceResetParams resets each of them, so a new field here must also
	/// be added there to be restored.
	/// </summary>
	public static float turnTime = 15;
	public static int totalTurns = 15;
	public static int playsForTurn = 5;
	public static float timeToUpdateFriendsList = 15;
	public static int maxDotsQuantity = 15;
	public static float maxPlayerForce = 0.1f;
	public static float minPlayerForce = 0.03f;
	public static float maxAIForce = 0.1f;
	public static float minAIForce = 0.03f;
	public static float targetDistance = 0.12f;
	public static float physicsForce = 0.4f;
	public static float kickForce = 0.6f;
	public static float specialDuration = 40f;
	public static float goalkeeperForce = 0.2f;
	public static float kickHeightForce = 0.2f;

	public static string colorRed = "^cF00F";
	public static string colorBlack = "^c000F";
	public static string colorGreen = "^c0F0F";
	public static string colorYellow = "^cFF0F";
	public static string colorDarkGray = "^c666F";
	public static string colorWhiteGray = "^cCCCF";
	public static string colorWhite = "^cFFFF";
	public static string colorMediumGray = "^c999F";
	public static string colorOnline = "^c0F0F";
	public static string colorOffline = "^cFFFF";
	public static string colorBusy = "^cFF0F";
	public static string colorUserInvitation = "^cCCCF";
	public static string colorUserRequest = "^cCCCF";
	public static string colorOrange = "^CFF8000FF";
	public static string colorA = "^CFF0000FF";
	public static string colorB = "^CD90000FF";
	public static string colorC = "^CB20000FF";
	public static string colorD = "^C8C0000FF";
	public static string colorE = "^C660000FF";

	public static int userChallenged = 0;

	/// <summary>
	/// Chosen specials for a match; StartManager.ResetSpecials sets all three to 0.
	/// </summary>
	public static int special1 = 0;
	public static int special2 = 0;
	public static int special3 = 0;

	public static int rankA = 15000;
	public static int rankB = 10000;
	public static int rankC = 5000;
	public static int rankD = 2000;

	public static string singleplayerTeam1 = "brazil";
	public static string singleplayerTeam2 = "japan";
	public static string singleplayerField = "campo-netherlands-culemborg";
	public static int aiLevel = 3;

	/// <summary>
	/// StoreLock.CalculatePrice picks one of these according to which tier list holds an item's
	/// name.
	/// </summary>
	public static int priceTeamCheap = 25;
	public static int priceTeamNormal = 50;
	public static int priceTeamExpensive = 75;

	public static int priceStadiumCheap = 50;
	public static int priceStadiumNormal = 75;
	public static int priceStadiumExpensive = 100;

	public static int priceSpecialCheap = 5;
	public static int priceSpecialNormal = 20;
	public static int priceSpecialExpensive = 50;

	/// <summary>
	/// Keyed by item name. True means the server reports the item as owned, and false marks a known
	/// item that is not owned. StoreManager.ValidadeItems rebuilds all three tables.
	/// </summary>
	public static Dictionary<string, bool> teams = new Dictionary<string, bool>();
	public static Dictionary<string, bool> stadiums = new Dictionary<string, bool>();
	public static Dictionary<string, bool> specials = new Dictionary<string, bool>();

	public static void ForceResetParams()
	{
		// Same numbers as the field initializers above.
		turnTime = 15;
		totalTurns = 15;
		playsForTurn = 5;
		timeToUpdateFriendsList = 15;
		maxDotsQuantity = 15;
		maxPlayerForce = 0.1f;
		minPlayerForce = 0.03f;
		maxAIForce = 0.1f;
		minAIForce = 0.03f;
		targetDistance = 0.12f;
		physicsForce = 0.4f;
		kickForce = 0.6f;
		specialDuration = 40f;
		goalkeeperForce = 0.2f;
		kickHeightForce = 0.2f;
	}

	public static string md5 (string pass)
	{
		// Hashes the UTF-8 bytes of the input and writes each of the 16 digest bytes as two
		// lowercase hex digits, giving a 32-character string.
		MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
		byte[] newPass = System.Text.Encoding.UTF8.GetBytes(pass);
		newPass = MD5.ComputeHash(newPass);
		
		StringBuilder hexString = new StringBuilder();
		foreach(byte b in newPass)
		{
			hexString.Append(b.ToString("x2").ToLower());
		}
		return hexString.ToString();
	}

	public static void Verify()
	{
		// Instantiates the LoadingManager prefab from Resources only when none is registered, and
		// keeps the component taken from the clone.
		if(loadingManager == null)
		{
			GameObject obj = (GameObject) GameObject.Instantiate(Resources.Load("LoadingManager"));
			loadingManager = obj.GetComponent<LoadingManager>();
		}
		if(coinsManager == null)
		{
			Debug.Log ("teste");
			GameObject.Instantiate(Resources.Load("CoinsManager"));
		}
	}
}
