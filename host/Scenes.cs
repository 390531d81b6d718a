/*
 * Holds the shared game data (team keys, stadium names, special numbers with their names) and
 * registers every scene and prefab builder with the engine by name. Scene builders lay out whole
 * scenes; each prefab builder returns one fresh root object per call. The prefab names match those
 * other builders pass to Resources.Load. Team keys are lowercase and used unchanged in texture
 * paths, while Capital gives the form used for object names, messages and the store's team list.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The scene and prefab builders: the objects that each scene file and prefab would hold, with
/// their public fields filled. The first scene is init.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// 42 lowercase keys. Their order sets the order of the room's flags and of the team grid's
	/// textures.
	/// </summary>
	public static readonly string[] Teams = {
		"algeria", "argentina", "australia", "belgium", "bosnia", "brazil", "bulgaria", "cameroon", "chile",
		"china", "colombia", "costarica", "croatia", "czechrepublic", "denmark", "ecuador", "egypt", "england",
		"france", "germany", "ghana", "greece", "honduras", "hungary", "iran", "italy", "ivorycoast", "japan",
		"mexico", "netherlands", "newzealand", "nigeria", "paraguay", "portugal", "russia", "southkorea",
		"spain", "sweden", "switzerland", "turkey", "unitedstates", "uruguay" };

	public static readonly string[] Stadiums = {
		"Santarosa", "Brosno", "Calango", "Culemborg", "Freiburg", "Himawari", "Fricazza", "Kumbo",
		"Saignant", "Trafalgar", "Tupinambas", "Zarangollo" };

	/// <summary>The specials the game handles, with their names (language terms).</summary>
	public static readonly Dictionary<int, string> Specials = new Dictionary<int, string> {
		{ 1, "Bigger goalkeeper" }, { 2, "Smaller goalkeeper" }, { 3, "Smaller buttons" }, { 4, "Block goalkeeper" },
		{ 5, "More force" }, { 6, "Less enemy force" }, { 7, "Bigger target" }, { 8, "Smaller enemy target" },
		{ 9, "Heavier buttons" }, { 10, "Extra plays" }, { 11, "Fewer enemy plays" }, { 12, "Bigger buttons" },
		{ 15, "Move enemy button" }, { 16, "Reset positions" }, { 17, "Enemy zoom" }, { 18, "Less enemy time" } };

	/// <summary>
	/// Upper-cases only the first character, so costarica becomes Costarica. An empty key throws,
	/// since Substring(0, 1) needs one character.
	/// </summary>
	public static string Capital(string key) { return key.Substring(0, 1).ToUpper() + key.Substring(1); }

	public static void Register()
	{
		// init is the first scene. The two match scenes share one builder and differ only in the
		// online flag.
		Engine.RegisterScene("init", Init);
		Engine.RegisterScene("loading", Loading);
		Engine.RegisterScene("mainmenu", MainMenu);
		Engine.RegisterScene("singleplayer", () => Match(false));
		Engine.RegisterScene("multiplayer", () => Match(true));
		Engine.RegisterPrefab("LoadingManager", LoadingManagerObject);
		Engine.RegisterPrefab("CoinsManager", CoinsManagerObject);
		Engine.RegisterPrefab("CoinModifier", () => Text("CoinModifier", null).gameObject);
		Engine.RegisterPrefab("FriendButton", FriendButtonPrefab);
		Engine.RegisterPrefab("TeamGridItem", () => Obj("item"));
		Engine.RegisterPrefab("TeamGridFlag", () => Shown("botao", null, true, "BotaoMenu"));
		// Every Specials key (1 to 12 and 15 to 18) gets a prefab named specials/N. The lambda
		// captures n, a copy made inside the loop, so each prefab builds its own number.
		foreach (int number in Specials.Keys)
		{
			int n = number;
			Engine.RegisterPrefab("specials/" + n, () => SpecialObject(n, null));
		}
		RegisterMatchPrefabs();
	}

	static void Init()
	{
		// The loading and coins managers come from the same builders their prefabs use, so the
		// scene objects match the prefab copies.
		LoadingManagerObject();
		CoinsManagerObject();
		Add<RankingManager>(Obj("RankingManager"));
		Add<ScoreManager>(Obj("ScoreManager"));
		Add<AndroidKeys>(Obj("AndroidKeys"));
		PlatformLogic platform = Add<PlatformLogic>(Obj("PlatformLogic"));
		platform.deviceNotSupported = Obj("deviceNotSupported", platform.gameObject, false);
		Add<Init>(Obj("Init"));
	}

	static GameObject LoadingManagerObject()
	{
		LoadingManager manager = Add<LoadingManager>(Obj("LoadingManager"));
		// All loading visuals hang under loadingGO, which starts hidden, so one toggle shows or
		// hides all of them.
		manager.loadingGO = Obj("loadingGO", manager.gameObject, false);
		manager.background = Sprite("background", manager.loadingGO);
		manager.logo = Sprite("logo", manager.loadingGO);
		manager.loadingText = Text("loadingText", manager.loadingGO);
		manager.loadingText.text = "LOADING";
		manager.valueText = Text("valueText", manager.loadingGO);
		return manager.gameObject;
	}

	static GameObject CoinsManagerObject()
	{
		CoinsManager manager = Add<CoinsManager>(Obj("CoinsManager"));
		manager.coinsBox = Obj("coinsBox", manager.gameObject);
		manager.quantity = Text("quantity", manager.coinsBox);
		manager.waypointModifier = Obj("waypointModifier", manager.coinsBox);
		// Loads the CoinModifier prefab registered in Register, a bare text object.
		manager.modifierPrefab = (GameObject)Resources.Load("CoinModifier");
		return manager.gameObject;
	}

	static void Loading()
	{
		Loading loading = Add<Loading>(Obj("Loading"));
		loading.valueText = Text("valueText", loading.gameObject);
	}

	static GameObject FriendButtonPrefab()
	{
		FriendButton button = Add<FriendButton>(Obj("FriendButton", null, true, "FriendsButton"));
		Add<BoxCollider>(button.gameObject);
		button.sprite = Add<tk2dSlicedSprite>(button.gameObject);
		button.buttonText = Text("buttonText", button.gameObject);
		return button.gameObject;
	}

	/// <summary>A special's button: its number, name, quantity text and sprite (prefab specials/N).</summary>
	static GameObject SpecialObject(int number, GameObject parent)
	{
		// Named by its number, so specials/15 yields an object named 15 tagged Special.
		// Specials[number] throws KeyNotFoundException for any number that is not a key, such as
		// 13.
		GameObject go = Obj(number.ToString(), parent, true, "Special");
		Special special = Add<Special>(go);
		special.number = number;
		special.specialName = Specials[number];
		special.nameText = Text("nameText", go);
		special.quantityText = Text("quantityText", go);
		// The sprite name is the number too. The object sends Click to itself and gets a 0.1 cube
		// collider.
		Add<tk2dSprite>(go).SetSprite(number.ToString());
		go.Sends(go, "Click");
		Add<BoxCollider>(go).size = new Vector3(0.1f, 0.1f, 0.1f);
		return go;
	}

	/// <summary>A store lock over a team, stadium or special, with its price.</summary>
	static StoreLock Lock(string name, GameObject parent, StoreLock.LockType type, bool active = true)
	{
		// Locks are active by default; the stadium lock passes false. Like a special, a lock sends
		// Click to itself.
		GameObject go = Obj(name, parent, active);
		StoreLock storeLock = Add<StoreLock>(go);
		storeLock.type = type;
		Add<tk2dSprite>(go);
		Add<BoxCollider>(go).size = new Vector3(0.1f, 0.1f, 0.1f);
		go.Sends(go, "Click");
		storeLock.priceText = Text("priceText", go);
		return storeLock;
	}
}
