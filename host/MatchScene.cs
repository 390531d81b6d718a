/*
 * Builds the match scene for both modes and registers the match prefabs. Match lays out the table
 * with its walls, goal triggers and goal areas, then adds the managers with their waypoints, the
 * end-of-match camera path and the HUD. Only single player also places the ball, twenty buttons
 * from the 4-4-2 layout and both goalkeepers. BallObject, ButtonObject and KeeperObject build
 * those pieces and also, with a PhotonView added, the registered prefabs. The field's top face is
 * y 0, so the ball (radius 0.012) at 0.013 and the buttons (radius 0.025) at 0.026 both rest 0.001
 * above it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Build;

/// <summary>
/// The match scenes. The table lies in the XZ plane with its long axis on z: player 1 defends the
/// goal at z = -0.7 and scores in the one at z = +0.7. The camera looks straight down.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Half is the distance from the centre to each goal line and Width the distance to each side
	/// line; these are the inner faces of the walls built in Match.
	/// </summary>
	const float ButtonY = 0.026f, BallY = 0.013f, Half = 0.7f, Width = 0.45f;

	static void RegisterMatchPrefabs()
	{
		// Each prefab builder returns a fresh root object. The networked ones get a PhotonView
		// through Networked.
		Engine.RegisterPrefab("dot", () => Sprite("dot", null, true).gameObject.Tagged("Dot"));
		Engine.RegisterPrefab("bola", () => Networked(BallObject()));
		Engine.RegisterPrefab("botao2", () => Networked(ButtonObject("botao2", 1, null)));
		Engine.RegisterPrefab("botao1", () => Networked(ButtonObject("botao1", 2, null)));
		Engine.RegisterPrefab("goleiro1", () => Networked(KeeperObject("goleiro1", 1)));
		Engine.RegisterPrefab("goleiro2", () => Networked(KeeperObject("goleiro2", 2)));
	}

	static GameObject Tagged(this GameObject go, string tag)
	{
		go.tag = tag;
		return go;
	}

	static GameObject Networked(GameObject go)
	{
		Add<PhotonView>(go);
		return go;
	}

	static GameObject BallObject()
	{
		GameObject ball = Shown("ball", null, true, "Ball").At(0, BallY, 0);
		// The ball is lighter and less damped than a button, which has mass 0.0035 and drag 2.
		Add<SphereCollider>(ball).radius = 0.012f;
		Rigidbody body = Add<Rigidbody>(ball);
		body.mass = 0.002f;
		body.drag = 1.2f;
		Add<Ball>(ball);
		Add<GA_Tracker>(ball);
		return ball;
	}

	/// <summary>A button of player 1 or 2: a disc the size and weight a full kick sends a third of the field.</summary>
	static GameObject ButtonObject(string name, int player, GameObject parent)
	{
		GameObject button = Shown(name, parent, true, "ButtonPlayer" + player);
		Add<SphereCollider>(button).radius = 0.025f;
		Rigidbody body = Add<Rigidbody>(button);
		body.mass = 0.0035f;
		body.drag = 2f;
		ButtonPlayer script = Add<ButtonPlayer>(button);
		// round is a child sprite, so it moves with the button.
		script.round = Sprite("round", button);
		return button;
	}

	static GameObject KeeperObject(string name, int player)
	{
		// Player 1's keeper stands at z -0.66, 0.04 inside the goal line at -0.7. Any other player
		// number puts it at +0.66.
		GameObject keeper = Shown(name, null, true, "Goalkeeper" + player).At(0, ButtonY, player == 1 ? -0.66f : 0.66f);
		keeper.layer = 8;
		Add<SphereCollider>(keeper).radius = 0.03f;
		// Kinematic, so collisions and forces do not move it.
		Add<Rigidbody>(keeper).isKinematic = true;
		Add<Goalkeeper>(keeper);
		return keeper;
	}

	/// <summary>
	/// A root collider placed at center. Walls pass trigger false and are solid; goals and goal
	/// areas pass true, so objects go through them.
	/// </summary>
	static GameObject Box(string name, string tag, Vector3 center, Vector3 size, bool trigger)
	{
		GameObject go = Obj(name, null, true, tag).At(center.x, center.y, center.z);
		BoxCollider box = Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	static Transform Point(string name, GameObject parent, float x, float y, float z)
	{
		return Obj(name, parent).At(x, y, z).transform;
	}

	/// <summary>Ten places for each team: z across the own half, mirrored for player 2.</summary>
	static Formation FormationObject(string name, float[][] places)
	{
		// The formation root starts inactive and holds only marker transforms.
		Formation formation = Add<Formation>(Obj("formation" + name, null, false));
		formation.formationName = name;
		for (int i = 0; i < places.Length; i++)
		{
			// Player 1 stands at negative z. The place {-0.3, 0.5} gives team1Waypoint0 at (-0.3,
			// 0.026, -0.5) and team2Waypoint0 at (-0.3, 0.026, 0.5), and both lists keep the order
			// of places.
			formation.team1Waypoints.Add(Point("team1Waypoint" + i, formation.gameObject, places[i][0], ButtonY, -places[i][1]));
			formation.team2Waypoints.Add(Point("team2Waypoint" + i, formation.gameObject, places[i][0], ButtonY, places[i][1]));
		}
		return formation;
	}

	/// <summary>
	/// Each row is {x, depth from the centre}: four places at 0.5, four at 0.3 and two at 0.12, ten
	/// in all. 4-3-3 keeps the back four and changes the rest.
	/// </summary>
	static readonly float[][] Formation442 = {
		new[] { -0.3f, 0.5f }, new[] { -0.1f, 0.5f }, new[] { 0.1f, 0.5f }, new[] { 0.3f, 0.5f },
		new[] { -0.3f, 0.3f }, new[] { -0.1f, 0.3f }, new[] { 0.1f, 0.3f }, new[] { 0.3f, 0.3f },
		new[] { -0.12f, 0.12f }, new[] { 0.12f, 0.12f } };

	static readonly float[][] Formation433 = {
		new[] { -0.3f, 0.5f }, new[] { -0.1f, 0.5f }, new[] { 0.1f, 0.5f }, new[] { 0.3f, 0.5f },
		new[] { -0.2f, 0.3f }, new[] { 0f, 0.3f }, new[] { 0.2f, 0.3f },
		new[] { -0.25f, 0.12f }, new[] { 0f, 0.14f }, new[] { 0.25f, 0.12f } };

	/// <summary>The match scene, single player or online.</summary>
	static void Match(bool online)
	{
		GameObject cameraObject = Obj("Main Camera").At(0, 1f, 0);
		// Pitch 90 points the camera straight down. The yaw of 90 then turns +x to the top of the
		// screen and -z to the right, so the table's long axis runs across the screen.
		cameraObject.transform.rotation = Quaternion.Euler(90, 90, 0);
		Camera mainCamera = Add<Camera>(cameraObject);
		mainCamera.orthographicSize = 0.75f;
		CameraZoom zoom = Add<CameraZoom>(cameraObject);
		Add<Camera>(Obj("tk2dCamera")).orthographic = true;
		Add<EasyTouch>(Obj("EasyTouch"));

		AudioManager audio = AudioManagerObject();
		HudManager hud = HudObject();

		GameObject field = Shown("campoModel", null).At(0, -0.05f, 0);
		// The field collider is 0.1 thick and centred at y -0.05, so its top face is y 0, the
		// surface the ball and buttons rest on.
		Add<BoxCollider>(field).size = new Vector3(3f, 0.1f, 4f);
		// Per side: a side wall with its inner face at x ±0.45 (centre 0.47, thickness 0.04); end
		// walls at both goal lines covering x 0.1 to 0.47 on that side (0.285 ± 0.185), which
		// leaves a 0.2-wide mouth; and a back wall at z ±0.8 behind one goal. All are solid and
		// tagged Out.
		foreach (float side in new[] { -1f, 1f })
		{
			Box("sideWall", "Out", new Vector3(side * (Width + 0.02f), 0.03f, 0), new Vector3(0.04f, 0.06f, 1.7f), false);
			Box("endWall", "Out", new Vector3(side * 0.285f, 0.03f, -(Half + 0.02f)), new Vector3(0.37f, 0.06f, 0.04f), false);
			Box("endWall", "Out", new Vector3(side * 0.285f, 0.03f, Half + 0.02f), new Vector3(0.37f, 0.06f, 0.04f), false);
			Box("backWall", "Out", new Vector3(0, 0.03f, side * (Half + 0.1f)), new Vector3(0.24f, 0.06f, 0.02f), false);
		}
		// A solid lid over the table at y 0.2. Layer 2 is Unity's built-in Ignore Raycast layer,
		// so raycasts skip it.
		Box("TopBlocker", "TopBlocker", new Vector3(0, 0.2f, 0), new Vector3(1.2f, 0.01f, 2f), false).layer = 2;
		// Each goal trigger fills the pocket behind a goal line, |z| 0.71 to 0.78, and credits the
		// player attacking that end: goal1, behind player 1's line, counts for Player2.
		Add<GoalDetect>(Box("goal1", "Untagged", new Vector3(0, 0.03f, -(Half + 0.045f)), new Vector3(0.2f, 0.06f, 0.07f), true)).player = GoalDetect.Player.Player2;
		Add<GoalDetect>(Box("goal2", "Untagged", new Vector3(0, 0.03f, Half + 0.045f), new Vector3(0.2f, 0.06f, 0.07f), true)).player = GoalDetect.Player.Player1;
		// The goal areas are flat triggers at y 0.001 reaching 0.15 in from each goal line (|z|
		// 0.55 to 0.70), 0.3 wide.
		Box("goalArea1", "GoalArea1", new Vector3(0, 0.001f, -0.625f), new Vector3(0.3f, 0.002f, 0.15f), true);
		Box("goalArea2", "GoalArea2", new Vector3(0, 0.001f, 0.625f), new Vector3(0.3f, 0.002f, 0.15f), true);

		GoalkeeperManager keepers = Add<GoalkeeperManager>(Obj("GoalkeeperManager"));
		Add<PhotonView>(keepers.gameObject);
		keepers.mainCamera = mainCamera;
		// The keeper waypoints match the keepers' spawn z of ±0.66.
		keepers.WaypointGoalkeeper1 = Obj("WaypointGoalkeeper1").At(0, ButtonY, -0.66f);
		keepers.WaypointGoalkeeper2 = Obj("WaypointGoalkeeper2").At(0, ButtonY, 0.66f);

		SpecialsManager specials = Add<SpecialsManager>(Obj("SpecialsManager"));
		Add<PhotonView>(specials.gameObject);
		// The special markers lie off the table at x -0.6, beyond the side wall, 0.15 apart: the
		// first three at z 1.1 to 0.8, and the enemy ones mirrored at -0.8 to -1.1.
		specials.waypointSpecial1 = Point("waypointSpecial1", null, -0.6f, 0.3f, 1.1f);
		specials.waypointSpecial2 = Point("waypointSpecial2", null, -0.6f, 0.3f, 0.95f);
		specials.waypointSpecial3 = Point("waypointSpecial3", null, -0.6f, 0.3f, 0.8f);
		specials.waypointSpecial1Enemy = Point("waypointSpecial1Enemy", null, -0.6f, 0.3f, -0.8f);
		specials.waypointSpecial2Enemy = Point("waypointSpecial2Enemy", null, -0.6f, 0.3f, -0.95f);
		specials.waypointSpecial3Enemy = Point("waypointSpecial3Enemy", null, -0.6f, 0.3f, -1.1f);

		ControlManager control = Add<ControlManager>(Obj("ControlManager").At(0, BallY, 0));
		Add<PhotonView>(control.gameObject);
		control.mainCamera = mainCamera;
		control.cameraZoom = zoom;
		control.campoModel = field;
		// dot is the prefab registered in RegisterMatchPrefabs.
		control.dotPrefab = (GameObject)Resources.Load("dot");
		// The turn timers are hidden children of the HUD object, so HudObject has to run before
		// this.
		control.player1Timer = Add<tk2dClippedSprite>(Obj("player1Timer", hud.gameObject, false));
		control.player2Timer = Add<tk2dClippedSprite>(Obj("player2Timer", hud.gameObject, false));
		// Three aim points on player 1's goal line, z -0.7, at x -0.08, 0 and 0.08, all inside the
		// 0.2-wide mouth.
		foreach (float x in new[] { -0.08f, 0f, 0.08f })
			control.goalPositionsForAI.Add(Point("goalPositionForAI", null, x, BallY, -Half));
		// Four markers on the side lines (x ±0.45) at z ±0.35. x > 0 gives Top and z < 0 gives
		// Player1, so (0.45, -0.35) is Top, Player1 and (-0.45, 0.35) is Bottom, Player2.
		foreach (float x in new[] { -1f, 1f })
			foreach (float z in new[] { -1f, 1f })
			{
				WaypointOut waypoint = Add<WaypointOut>(Obj("waypointOut", null, true, "WaypointOut").At(x * Width, BallY, z * 0.35f));
				waypoint.side = x > 0 ? WaypointOut.WaypointSide.Top : WaypointOut.WaypointSide.Bottom;
				waypoint.player = z < 0 ? GoalDetect.Player.Player1 : GoalDetect.Player.Player2;
			}

		// The path begins at the camera's own position (0, 1, 0), so the animation starts where
		// the camera already is, and ends lower at (-1.2, 0.5, 0) by way of (-0.8, 0.6, -0.8).
		CameraPathBezierAnimator path = Add<CameraPathBezierAnimator>(Obj("finishAnimation"));
		path.animationObject = cameraObject.transform;
		path.points.Add(Point("pathStart", path.gameObject, 0, 1f, 0));
		path.points.Add(Point("pathMiddle", path.gameObject, -0.8f, 0.6f, -0.8f));
		path.points.Add(Point("pathEnd", path.gameObject, -1.2f, 0.5f, 0));
		control.finishAnimation = path;
		CameraEventListener listener = Add<CameraEventListener>(Obj("CameraEventListener"));
		listener.cam = mainCamera;
		// animator is non-public, so it is set by reflection. If no such field exists, GetField
		// returns null and SetValue throws.
		typeof(CameraEventListener).GetField("animator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(listener, path);

		// Only single player builds the ball, buttons and keepers here. Button i takes row i-1 of
		// Formation442, with player 1 at negative z and player 2 mirrored, and each button is
		// appended to the control and specials lists in the same order.
		if (!online)
		{
			GameObject ball = BallObject();
			control.myBall = ball;
			for (int i = 1; i <= 10; i++)
			{
				control.myPlayers.Add(ButtonObject("player1Button" + i, 1, null).At(Formation442[i - 1][0], ButtonY, -Formation442[i - 1][1]));
				specials.player1Buttons.Add(control.myPlayers[i - 1]);
			}
			for (int i = 1; i <= 10; i++)
			{
				control.enemyPlayers.Add(ButtonObject("player2Button" + i, 2, null).At(Formation442[i - 1][0], ButtonY, Formation442[i - 1][1]));
				specials.player2Buttons.Add(control.enemyPlayers[i - 1]);
			}
			keepers.goalKeeper1 = KeeperObject("goalKeeper1", 1);
			keepers.goalKeeper2 = KeeperObject("goalKeeper2", 2);
		}

		// Formations are added in order, so Formation0 selects 4-4-2 and Formation1 selects 4-3-3.
		// Their buttons go in hud.formation, which HudObject created.
		TacticalManager tactics = Add<TacticalManager>(Obj("TacticalManager"));
		Add<PhotonView>(tactics.gameObject);
		tactics.formations.Add(FormationObject("4-4-2", Formation442));
		tactics.formations.Add(FormationObject("4-3-3", Formation433));
		Button("formation0Button", hud.formation, tactics.gameObject, "Formation0");
		Button("formation1Button", hud.formation, tactics.gameObject, "Formation1");
		// Four hidden markers near the centre, 0.08 apart on x, at z -0.035 for team 1 and +0.035
		// for team 2.
		tactics.team1Button1 = Point("team1Button1", null, -0.04f, ButtonY, -0.035f);
		tactics.team1Button2 = Point("team1Button2", null, 0.04f, ButtonY, -0.035f);
		tactics.team2Button1 = Point("team2Button1", null, -0.04f, ButtonY, 0.035f);
		tactics.team2Button2 = Point("team2Button2", null, 0.04f, ButtonY, 0.035f);
		tactics.team1Button1.gameObject.SetActive(false);
		tactics.team1Button2.gameObject.SetActive(false);
		tactics.team2Button1.gameObject.SetActive(false);
		tactics.team2Button2.gameObject.SetActive(false);
	}

	static HudManager HudObject()
	{
		// Every HUD button sends its message to the HUD object itself. The goal texts start at 0,
		// and the settings, formation panel and result sprites start hidden.
		HudManager hud = Add<HudManager>(Obj("HudManager"));
		GameObject h = hud.gameObject;
		hud.player1Goals = Text("player1Goals", h);
		hud.player2Goals = Text("player2Goals", h);
		hud.player1Goals.text = "0";
		hud.player2Goals.text = "0";
		hud.player1Name = Text("player1Name", h);
		hud.player2Name = Text("player2Name", h);
		hud.player1Turns = Text("player1Turns", h);
		hud.player2Turns = Text("player2Turns", h);
		hud.player1BallTouches = Text("player1BallTouches", h);
		hud.player2BallTouches = Text("player2BallTouches", h);
		hud.goalSprite = Sprite("goalSprite", h, false);
		hud.message = Text("message", h);
		hud.turns = Text("turns", h);
		hud.formationText = Text("formationText", h);
		hud.settings = Obj("settings", h, false);
		// Tagged like the main menu's volume and mute objects, but placed under the hidden
		// settings panel.
		Obj("volumeButton", hud.settings, true, "VolumeButton").Sends(h, "Mute");
		Obj("muteButton", hud.settings, true, "MuteButton").Sends(h, "UnMute");
		Button("formationButton", h, h, "Formation");
		Button("surrenderButton", h, h, "Surrender");
		hud.formation = Obj("formation", h, false);
		Button("closeFormationButton", hud.formation, h, "CloseFormation");
		hud.winner = Sprite("winner", h, false);
		hud.loser = Sprite("loser", h, false);
		hud.draw = Sprite("draw", h, false);
		hud.settingsButton = Button("settingsButton", h, h, "Settings").gameObject;
		return hud;
	}
}
