/*
 * Builds the main menu scene: a UI camera, the audio manager, eight panels of which only the start
 * panel begins active, and one manager object per screen whose fields point at those panels and at
 * the texts, inputs and buttons inside them. Buttons are wired by message name: each one sends a
 * string to a manager's object rather than holding a method. The shared panels are made first and
 * handed to every manager that switches between them. The room is built before the store because
 * the store reuses the room's buttons, table and stadium lock.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>The main menu: every manager on an always-active object, each panel holding its content.</summary>
	static void MainMenu()
	{
		Camera uiCamera = Add<Camera>(Obj("tk2dCamera"));
		uiCamera.orthographic = true;
		uiCamera.orthographicSize = 1f;

		// Built through the same helper the match scene uses, so menu and match get an audio
		// manager with the same sources and clip names.
		AudioManagerObject();
		// The volume and mute objects are tagged and made here but only wired near the end, once
		// the MainMenuManager object they send Mute and UnMute to exists.
		GameObject volumeButton = Obj("volumeButton", null, true, "VolumeButton");
		GameObject muteButton = Obj("muteButton", null, true, "MuteButton");

		// Every panel is a root object. Only startPanel starts active; the rest stay hidden until
		// a manager switches to them.
		GameObject startPanel = Obj("startPanel");
		GameObject creditsPanel = Obj("creditsPanel", null, false);
		GameObject tutorialPanel = Obj("tutorialPanel", null, false);
		GameObject singleplayerPanel = Obj("singleplayerPanel", null, false);
		GameObject loginPanel = Obj("loginPanel", null, false);
		GameObject signupPanel = Obj("signupPanel", null, false);
		GameObject lobbyPanel = Obj("lobbyPanel", null, false);
		GameObject roomPanel = Obj("roomPanel", null, false);

		// The store manager is made here but filled by StoreObject, which must run after
		// RoomObject: it copies room.readyButton, room.cancelButton, room.mesa and
		// room.stadiumStoreLock, so swapping the two calls would hand it unset fields.
		StoreManager store = Add<StoreManager>(Obj("StoreManager"));
		RoomManager room = RoomObject(roomPanel, lobbyPanel);
		StoreObject(store, room);

		LoginManager login = Add<LoginManager>(Obj("LoginManager"));
		login.loginPanel = loginPanel;
		login.signupPanel = signupPanel;
		login.lobbyPanel = lobbyPanel;
		// The login box is a child of loginPanel placed at world y 0.2, so hiding loginPanel also
		// hides the inputs, label and buttons inside the box.
		login.loginBox = Obj("loginBox", loginPanel).At(0, 0.2f, 0);
		login.usernameInput = TextInput("usernameInput", login.loginBox);
		login.passwordInput = TextInput("passwordInput", login.loginBox);
		login.messageLabel = Text("messageLabel", login.loginBox);
		// Both buttons target the login manager. The signup button sends Signup to it, not to the
		// SignupManager, which is built after this.
		Button("loginButton", login.loginBox, login.gameObject, "Login");
		Button("signupButton", login.loginBox, login.gameObject, "Signup");
		// This message text sits directly under loginPanel, apart from messageLabel inside the
		// box.
		login.message = Text("message", loginPanel);
		Button("BackButton", loginPanel, login.gameObject, "Back");

		// Signup takes two password inputs, pass and pass2, plus email, all under signupPanel. Its
		// Back button and the login one send the same Back message, but to different managers.
		SignupManager signup = Add<SignupManager>(Obj("SignupManager"));
		signup.signupPanel = signupPanel;
		signup.loginPanel = loginPanel;
		signup.user = TextInput("user", signupPanel);
		signup.pass = TextInput("pass", signupPanel);
		signup.pass2 = TextInput("pass2", signupPanel);
		signup.email = TextInput("email", signupPanel);
		signup.message = Text("message", signupPanel);
		Button("createAccountButton", signupPanel, signup.gameObject, "CreateAccount");
		Button("BackButton", signupPanel, signup.gameObject, "Back");

		// FriendsManager gets no fields here. Only LobbyObject needs the four panels.
		Add<FriendsManager>(Obj("FriendsManager"));
		LobbyObject(lobbyPanel, roomPanel, loginPanel, signupPanel);

		// The shop window is its own root object that starts hidden, with a hidden processing
		// child, separate from the store box built in StoreObject.
		ShopManager shop = Add<ShopManager>(Obj("ShopManager"));
		shop.shop = Obj("shop", null, false);
		shop.processing = Obj("processing", shop.shop, false);
		// Each message names both the button and what it sends: Buy3 yields an object Buy3Button
		// that sends Buy3 to the shop manager.
		foreach (string message in new[] { "Buy1", "Buy2", "Buy3", "Buy4", "Buy5", "CloseStore" })
			Button(message + "Button", shop.shop, shop.gameObject, message);
		// The button that opens the shop lives on the lobby panel, not inside the shop window,
		// which starts hidden.
		Button("shopButton", lobbyPanel, shop.gameObject, "OpenStore");

		// The start manager receives every panel it can switch to, including the lobby and room
		// panels it shares with the lobby and room managers.
		StartManager start = Add<StartManager>(Obj("StartManager"));
		start.startPanel = startPanel;
		start.creditsPanel = creditsPanel;
		start.tutorialPanel = tutorialPanel;
		start.singleplayerPanel = singleplayerPanel;
		start.loginPanel = loginPanel;
		start.lobbyPanel = lobbyPanel;
		start.roomPanel = roomPanel;
		// Ten start screen buttons, named and wired as for the shop: Tutorial yields
		// TutorialButton sending Tutorial.
		foreach (string message in new[] { "PlayOnline", "QuickMatch", "Tutorial", "Credits", "Like", "Website", "Email", "Callalor", "Br", "Us" })
			Button(message + "Button", startPanel, start.gameObject, message);
		// The difficulty buttons and their Back sit on the single player panel. Credits, tutorial
		// and this panel all send Back to the same start manager.
		foreach (string message in new[] { "Easy", "Normal", "Hard", "Back" })
			Button(message + "Button", singleplayerPanel, start.gameObject, message);
		Button("BackButton", creditsPanel, start.gameObject, "Back");
		Button("BackButton", tutorialPanel, start.gameObject, "Back");
		// Training is sent from the lobby panel to the start manager, not to the lobby manager.
		Button("TrainingButton", lobbyPanel, start.gameObject, "Training");

		MainMenuManager menu = Add<MainMenuManager>(Obj("MainMenuManager"));
		// The logo and backgrounds are root sprites outside every panel. Only logo and bgStart
		// begin active; the other five backgrounds start hidden.
		menu.logo = Sprite("logo", null).gameObject.At(0, 0.5f, 0);
		menu.bgStart = Sprite("bgStart", null).gameObject;
		menu.bgLogin = Sprite("bgLogin", null, false).gameObject;
		menu.bgLobby = Sprite("bgLobby", null, false).gameObject;
		menu.bgTimes = Sprite("bgTimes", null, false).gameObject;
		menu.bgCredits = Sprite("bgCredits", null, false).gameObject;
		menu.bgTutorial = Sprite("bgTutorial", null, false).gameObject;
		// versionText lives on the start panel, so it is hidden whenever that panel is.
		menu.versionText = Text("versionText", startPanel);
		volumeButton.Sends(menu.gameObject, "Mute");
		muteButton.Sends(menu.gameObject, "UnMute");

		// Reporter and ReporterGUI share one object.
		GameObject reporter = Obj("Reporter");
		Add<Reporter>(reporter);
		Add<ReporterGUI>(reporter);
		Add<Rotate>(Sprite("decoration", startPanel).gameObject);
		// The two test objects are children of TestMove at world x 1 and 0, so obj1 starts one
		// unit along x from obj2.
		TestMove testMove = Add<TestMove>(Obj("TestMove"));
		testMove.obj1 = Obj("testObject1", testMove.gameObject).At(1, 0, 0);
		testMove.obj2 = Obj("testObject2", testMove.gameObject).At(0, 0, 0);
	}

	/// <summary>
	/// Builds the audio manager with a PhotonView, two child AudioSources and one clip per sound.
	/// Each clip comes from Clip with only its name set, so this code gives it a name but no sample
	/// data. MainMenu and Match both call it.
	/// </summary>
	static AudioManager AudioManagerObject()
	{
		AudioManager audio = Add<AudioManager>(Obj("AudioManager"));
		Add<PhotonView>(audio.gameObject);
		audio.bgmSource = Add<AudioSource>(Obj("bgmSource", audio.gameObject));
		audio.sfxSource = Add<AudioSource>(Obj("sfxSource", audio.gameObject));
		audio.bgmIntro = Clip("intro");
		audio.ballTouch = Clip("ballTouch");
		audio.buttonTouch = Clip("buttonTouch");
		audio.goal = Clip("goal");
		audio.whistle = Clip("whistle");
		audio.draw = Clip("draw");
		audio.win = Clip("win");
		audio.lose = Clip("lose");
		audio.special = Clip("special");
		audio.turn1 = Clip("turn1");
		audio.turn2 = Clip("turn2");
		audio.click = Clip("click");
		audio.special_end = Clip("special_end");
		return audio;
	}

	/// <summary>
	/// Builds the lobby manager with a PhotonView on its own root object. Every text, tab and
	/// button it uses is placed on lobbyPanel or on one of the two friends tabs beneath it.
	/// </summary>
	static void LobbyObject(GameObject lobbyPanel, GameObject roomPanel, GameObject loginPanel, GameObject signupPanel)
	{
		LobbyManager lobby = Add<LobbyManager>(Obj("LobbyManager"));
		Add<PhotonView>(lobby.gameObject);
		lobby.lobbyPanel = lobbyPanel;
		lobby.roomPanel = roomPanel;
		lobby.loginPanel = loginPanel;
		lobby.signupPanel = signupPanel;
		lobby.userName = Text("userName", lobbyPanel);
		lobby.userScore = Text("userScore", lobbyPanel);
		lobby.userRanking = Text("userRanking", lobbyPanel);
		lobby.userCoins = Text("userCoins", lobbyPanel);
		lobby.countOfPlayers = Text("countOfPlayers", lobbyPanel);
		lobby.userPing = Text("userPing", lobbyPanel);
		lobby.countOfAvailablePlayer = Text("countOfAvailablePlayer", lobbyPanel);
		// Marker objects with no renderer. buttonShowPos holds world y -0.5 and buttonHidePos
		// world y -2.
		lobby.buttonShowPos = Obj("buttonShowPos", lobbyPanel).At(0, -0.5f, 0).transform;
		lobby.buttonHidePos = Obj("buttonHidePos", lobbyPanel).At(0, -2f, 0).transform;
		lobby.rankedMatchButton = Button("rankedMatchButton", lobbyPanel, lobby.gameObject, "RankedMatch");
		lobby.cancelButton = Button("cancelButton", lobbyPanel, lobby.gameObject, "Cancel");
		lobby.message = Text("message", lobbyPanel);
		Button("logoutButton", lobbyPanel, lobby.gameObject, "Logout");
		// Each ranking tab is a rendered object made into a button that sends the tab name plus
		// Tab, so Weekly sends WeeklyTab. tabsRanking and tabsRankingText are filled in the same
		// order, so index 2 is the Weekly tab in both lists.
		string[] rankings = { "Global", "Daily", "Weekly", "Monthly" };
		foreach (string tab in rankings)
		{
			lobby.tabsRanking.Add(Shown("tab" + tab, lobbyPanel).Sends(lobby.gameObject, tab + "Tab").gameObject);
			lobby.tabsRankingText.Add(Text("tab" + tab + "Text", lobbyPanel));
		}
		lobby.usersText = Text("usersText", lobbyPanel);
		lobby.scoresText = Text("scoresText", lobbyPanel);
		lobby.rankingsText = Text("rankingsText", lobbyPanel);
		// The friends tabs follow the same pattern: FriendsTab and AddTab, at indices 0 and 1 of
		// both lists.
		foreach (string tab in new[] { "Friends", "Add" })
		{
			lobby.tabsFriends.Add(Shown("tab" + tab, lobbyPanel).Sends(lobby.gameObject, tab + "Tab").gameObject);
			lobby.tabsFriendsText.Add(Text("tab" + tab + "Text", lobbyPanel));
		}
		// The list tab starts shown and the add tab hidden. The username input, result text and
		// Add button live in the add tab and hide with it.
		lobby.tabFriendsList = Obj("tabFriendsList", lobbyPanel);
		lobby.tabFriendsAdd = Obj("tabFriendsAdd", lobbyPanel, false);
		lobby.usernameInput = TextInput("usernameInput", lobby.tabFriendsAdd);
		lobby.messageAdd = Text("messageAdd", lobby.tabFriendsAdd);
		Button("addButton", lobby.tabFriendsAdd, lobby.gameObject, "Add");
		// The name matches the FriendButton prefab registered in Scenes.Register and built by
		// FriendButtonPrefab.
		lobby.friendButtonPrefab = (GameObject)Resources.Load("FriendButton");
		lobby.friendsText = Text("friendsText", lobby.tabFriendsList);
		// Two markers inside the friends list tab, at world x 0.5 and 0.8.
		lobby.waypointButton1 = Obj("waypointButton1", lobby.tabFriendsList).At(0.5f, 0, 0).transform;
		lobby.waypointButton2 = Obj("waypointButton2", lobby.tabFriendsList).At(0.8f, 0, 0).transform;
	}

	/// <summary>
	/// Builds the room manager with a PhotonView, and its panel: player and team texts, ready and
	/// cancel buttons, three tabs each with a content group, the stadium picker, the flag grid, and
	/// one button with a store lock per special. It returns the manager so MainMenu can pass it to
	/// StoreObject.
	/// </summary>
	static RoomManager RoomObject(GameObject roomPanel, GameObject lobbyPanel)
	{
		RoomManager room = Add<RoomManager>(Obj("RoomManager"));
		Add<PhotonView>(room.gameObject);
		room.roomPanel = roomPanel;
		room.lobbyPanel = lobbyPanel;
		room.player1Name = Text("player1Name", roomPanel);
		room.player2Name = Text("player2Name", roomPanel);
		room.team1Name = Text("team1Name", roomPanel);
		room.team2Name = Text("team2Name", roomPanel);
		room.player1Ready = Text("player1Ready", roomPanel);
		room.player2Ready = Text("player2Ready", roomPanel);
		room.readyButton = Button("readyButton", roomPanel, room.gameObject, "Ready");
		room.cancelButton = Button("cancelButton", roomPanel, room.gameObject, "Cancel");
		room.buttonShowPos = Obj("buttonShowPos", roomPanel).At(0, -0.5f, 0).transform;
		room.buttonHidePos = Obj("buttonHidePos", roomPanel).At(0, -2f, 0).transform;
		room.message = Text("message", roomPanel);
		room.botao1 = Shown("botao1", roomPanel);
		room.botao2 = Shown("botao2", roomPanel);
		// Unlike the lobby tabs, these send the bare tab name: Team, Stadium or Specials. tabs and
		// tabsText share index order.
		foreach (string tab in new[] { "Team", "Stadium", "Specials" })
		{
			room.tabs.Add(Shown("tab" + tab, roomPanel).Sends(room.gameObject, tab).gameObject);
			room.tabsText.Add(Text("tab" + tab + "Text", roomPanel));
		}
		// Only the team group starts active, matching the Team tab at index 0. The stadium and
		// specials groups stay hidden until switched to.
		room.teamsGroup = Obj("teamsGroup", roomPanel);
		room.fieldsGroup = Obj("fieldsGroup", roomPanel, false);
		room.specialsGroup = Obj("specialsGroup", roomPanel, false);
		room.team1Field = Sprite("team1Field", roomPanel, false);
		room.team2Field = Sprite("team2Field", roomPanel, false);
		room.fieldNameText = Text("fieldNameText", room.fieldsGroup);
		room.fieldCountryText = Text("fieldCountryText", room.fieldsGroup);
		room.fieldFlag = Sprite("fieldFlag", room.fieldsGroup);
		// mesa is a rendered object that starts hidden. StoreObject hands this same object to the
		// store manager.
		room.mesa = Shown("mesa", roomPanel, false);
		room.arrow = Obj("arrow", roomPanel);
		// Two arrow markers at world x -0.5 and 0.5, both at y 0.3.
		room.waypointArrow1 = Obj("waypointArrow1", roomPanel).At(-0.5f, 0.3f, 0).transform;
		room.waypointArrow2 = Obj("waypointArrow2", roomPanel).At(0.5f, 0.3f, 0).transform;
		room.boxPlayer1 = Obj("boxPlayer1", roomPanel);
		room.boxPlayer2 = Obj("boxPlayer2", roomPanel);
		// The three special markers are children of boxPlayer1 only, spaced 0.2 apart on x at
		// world (-0.6, -0.4), (-0.4, -0.4) and (-0.2, -0.4).
		room.waypointSpecial1 = Obj("waypointSpecial1", room.boxPlayer1).At(-0.6f, -0.4f, 0).transform;
		room.waypointSpecial2 = Obj("waypointSpecial2", room.boxPlayer1).At(-0.4f, -0.4f, 0).transform;
		room.waypointSpecial3 = Obj("waypointSpecial3", room.boxPlayer1).At(-0.2f, -0.4f, 0).transform;
		foreach (string button in new[] { "FieldLeft", "FieldRight" })
			Button(button + "Button", room.fieldsGroup, room.gameObject, button);
		// The stadium lock is a hidden child of the UpdateMiniField button, typed Stadium.
		// StoreObject copies its object into the store.
		GameObject confirm = Button("UpdateMiniFieldButton", room.fieldsGroup, room.gameObject, "UpdateMiniField").gameObject;
		room.stadiumStoreLock = Lock("stadiumStoreLock", confirm, StoreLock.LockType.Stadium, false);
		Button("AddRandomSpecialButton", room.specialsGroup, room.gameObject, "AddRandomSpecial");
		Button("SurrenderButton", roomPanel, room.gameObject, "Surrender");

		// For a team key such as brazil, the flag is named Brazil, shows the texture at
		// selecoes/brazil, sends Brazil to the room manager and carries an active Team lock named
		// lockBrazil. Flags are children of teamsGroup, so they hide with it.
		foreach (string team in Teams)
		{
			GameObject flag = Shown(Capital(team), room.teamsGroup);
			flag.renderer.material.mainTexture = Texture("selecoes/" + team);
			flag.Sends(room.gameObject, Capital(team));
			Lock("lock" + Capital(team), flag, StoreLock.LockType.Team);
		}
		TeamGridObject(room.teamsGroup);

		// Each Specials key gets its button under specialsGroup, with a Special lock named by
		// number, such as lock15.
		foreach (int number in Specials.Keys)
			Lock("lock" + number, SpecialObject(number, room.specialsGroup), StoreLock.LockType.Special);
		return room;
	}

	/// <summary>The flag grid: one flag per team in a row, the marker five flags along.</summary>
	static void TeamGridObject(GameObject parent)
	{
		// The grid is a child of the team group at world (-2, 0.7, 0). item and botao are the
		// TeamGridItem and TeamGridFlag prefabs registered in Scenes.Register.
		TeamGridManager grid = Add<TeamGridManager>(Obj("TeamGrid", parent).At(-2f, 0.7f, 0));
		grid.item = (GameObject)Resources.Load("TeamGridItem");
		grid.botao = (GameObject)Resources.Load("TeamGridFlag");
		// textures follows the order of Teams, so index 5 is brazil.
		foreach (string team in Teams)
			grid.textures.Add(Texture("selecoes/" + team));
		grid.enemyButton = Shown("enemyButton", parent);
		// The scroll area uses the grid object itself as its content container and reports each
		// scroll to the grid as an OnScroll message.
		grid.scroll = Add<tk2dUIScrollableArea>(grid.gameObject);
		grid.scroll.contentContainer = grid.gameObject;
		grid.scroll.SendMessageTarget = grid.gameObject;
		grid.scroll.SendMessageOnScrollMethodName = "OnScroll";
		// The collider spans one 0.38 slot per team. With 42 teams its center is at local x 0.38 ×
		// 41 / 2 = 7.79 and its width is 0.38 × 42 = 15.96. It therefore runs from -0.19 to 15.77,
		// half a slot beyond local x 0 and 15.58.
		BoxCollider row = Add<BoxCollider>(grid.gameObject);
		row.center = new Vector3(0.38f * (Teams.Length - 1) / 2, 0, 0);
		row.size = new Vector3(0.38f * Teams.Length, 0.3f, 1f);
		// The marker sits five slots along: -2 + 0.38 × 5 = -0.1 in world x, at the grid's height.
		// It is a child of the team group, not of the grid that the scroll area moves.
		grid.waypoint = Obj("waypoint", parent).At(-2f + 0.38f * 5, 0.7f, 0);
		grid.teamName = Text("teamName", parent);
	}

	/// <summary>
	/// Fills the store manager's fields: a hidden root store box with sprites, texts, a buy button,
	/// a cancel button and a processing child. It then adds references to the room's ready and
	/// cancel buttons, table and stadium lock, which must already exist, and finally the item
	/// lists.
	/// </summary>
	static void StoreObject(StoreManager store, RoomManager room)
	{
		store.storeBox = Obj("storeBox", null, false);
		store.teamSprite = Sprite("teamSprite", store.storeBox);
		store.stadiumSprite = Sprite("stadiumSprite", store.storeBox);
		store.specialSprite = Sprite("specialSprite", store.storeBox);
		store.itemName = Text("itemName", store.storeBox);
		store.itemPrice = Text("itemPrice", store.storeBox);
		store.notAvailableText = Text("notAvailableText", store.storeBox);
		store.notAvailableText.text = "Not available in single player";
		store.buyButton = Button("buyButton", store.storeBox, store.gameObject, "Buy").gameObject;
		Button("storeCancelButton", store.storeBox, store.gameObject, "Cancel");
		store.processing = Obj("processing", store.storeBox, false);
		store.button1 = room.readyButton.gameObject;
		store.button2 = room.cancelButton.gameObject;
		store.mesa = room.mesa;
		store.stadiumLock = room.stadiumStoreLock.gameObject;
		// teamsList holds the capitalized names, the same strings the flags use as object names
		// and messages. specialsList holds each Specials key as a string, such as 15, matching
		// SpecialObject's object names.
		foreach (string team in Teams)
			store.teamsList.Add(Capital(team));
		store.stadiumsList.AddRange(Stadiums);
		foreach (int number in Specials.Keys)
			store.specialsList.Add(number.ToString());
	}
}
