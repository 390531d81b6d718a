/*
 * Plays online rooms and matches with ana as the local player while peers such as bob and carl
 * join, open rooms, set properties and send RPCs, and the in-memory account server keeps the
 * scores, coins and specials the tests read back. The helpers chain: LoggedIn, then OnlineMatch
 * with BobReady, then BobOnTheField, with OnTheFieldWith running the whole path; each test
 * disposes the game it gets.
 */
using System.Collections.Generic;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// Tests address ana as id_user 1 and carl as 3, which follows this order, since the server
	/// numbers accounts by their count.
	/// </summary>
	static TestGame LoggedIn()
	{
		TestGame game = new TestGame();
		game.Account("ana", "secret");
		game.Account("bob", "pw1");
		game.Account("carl", "pw2");
		game.LogIn("ana", "secret");
		return game;
	}

	/// <summary>Ana opens a ranked room, bob joins it, both pick and get ready: the match starts.</summary>
	static List<string> OnlineMatch(TestGame game, params int[] specials)
	{
		// ana opens the room and bob joins it, so ana is master; each number in specials names an
		// object whose Click is pressed on the specials panel.
		game.Run("press LobbyManager RankedMatch", "wait 1", "peer bob join", "peer bob rpc LobbyManager ServerAccepted true", "wait 1",
			"press RoomManager Brazil", "press RoomManager UpdateMiniField", "press RoomManager Specials");
		foreach (int special in specials)
			game.Run("press " + special + " Click");
		game.Run("press RoomManager Ready");
		return BobReady(game, "wait 6");
	}

	/// <summary>Bob publishes his choices, sends them and says he is ready.</summary>
	static List<string> BobReady(TestGame game, string wait)
	{
		// These mirror the properties ana publishes, with id 2 as bob's account id; the
		// Player2Ready RPC comes last, after his team and field.
		foreach (string property in new[] { "team japan", "field campo-japan-himawari", "id 2", "user bob", "score 0", "coins 0", "formation 0", "onfield false" })
			game.Run("peer bob set " + property);
		return game.Run("peer bob rpc RoomManager SetTeam japan", "peer bob rpc RoomManager SetField campo-japan-himawari",
			"peer bob rpc RoomManager Player2Ready true", wait);
	}

	static void BobOnTheField(TestGame game)
	{
		// Bob's side then creates the ball, a keeper with its waypoint and ten buttons of each
		// prefab, the 20 that controlManager later lists as enemyPlayers.
		game.Run("peer bob set onfield true", "wait 1", "peer bob make bola", "peer bob make goleiro2 WaypointGoalkeeper2");
		for (int i = 0; i < 10; i++)
			game.Run("peer bob make botao2");
		for (int i = 0; i < 10; i++)
			game.Run("peer bob make botao1");
		game.Run("wait 3");
	}

	/// <summary>Ana, holding one of each of these specials, takes them into an online match with bob on the field.</summary>
	static TestGame OnTheFieldWith(params int[] specials)
	{
		TestGame game = new TestGame();
		game.Account("ana", "secret");
		game.Account("bob", "pw1");
		foreach (int special in specials)
			game.Server.Find("ana").specials[special.ToString()] = 1;
		game.LogIn("ana", "secret");
		OnlineMatch(game, specials);
		BobOnTheField(game);
		return game;
	}

	[Fact]
	public void RankedMatchOpensARoomAndFindsAPlayer()
	{
		using (TestGame game = LoggedIn())
		{
			List<string> seen = game.Run("peer zeca rpc LobbyManager ServerAccepted true");
			// An RPC from a peer outside ana's room is not delivered, and that single line is all
			// the command produces.
			Assert.Equal(new[] { "rpc ServerAccepted from zeca not delivered: not in this room" }, seen);
			seen = game.Run("press LobbyManager RankedMatch", "wait 1");
			game.Saw("photon room ana invite=", seen);
			game.Saw("text message: LOOKING FOR A PLAYER", seen);
			seen = game.Run("peer bob join", "peer bob rpc LobbyManager ServerAccepted true", "wait 1");
			game.Saw("text message: PLAYER FOUND", seen);
			game.Saw("show roomPanel", seen);
			game.Saw("text player2Name: bob", seen);
		}
	}

	[Fact]
	public void RankedMatchJoinsAWaitingRoomButNotAnInvitation()
	{
		using (TestGame game = LoggedIn())
		{
			// carl's room is an invitation for ana, so RankedMatch opens a new room with an empty
			// invite; once bob opens a plain room, RankedMatch joins it and sends ServerAccepted.
			game.Run("peer carl open ana");
			game.Saw("photon room ana invite=", game.Run("press LobbyManager RankedMatch", "wait 1"));
			game.Run("press LobbyManager Cancel", "peer bob open", "wait 1");
			List<string> seen = game.Run("press LobbyManager RankedMatch", "wait 1");
			game.Saw("photon joined bob", seen);
			game.Saw("rpc ServerAccepted True", seen);
			game.Saw("text player2Name: bob", seen);
		}
	}

	[Fact]
	public void NobodyInTimeOrCancelLeavesTheRoom()
	{
		using (TestGame game = LoggedIn())
		{
			game.Run("press LobbyManager RankedMatch");
			// The search gives up within 31 seconds and leaves the room; Cancel leaves at once and
			// clears the message.
			List<string> seen = game.Run("wait 31");
			game.Saw("text message: No players found", seen);
			game.Saw("photon left ana", seen);
			game.Run("press LobbyManager RankedMatch", "wait 1");
			seen = game.Run("press LobbyManager Cancel");
			game.Saw("photon left ana", seen);
			game.Saw("text message: ", seen);
		}
	}

	[Fact]
	public void NotReadyFromTheOtherPlayerIsNotSentBack()
	{
		using (TestGame game = LoggedIn())
		{
			game.Run("press LobbyManager RankedMatch", "wait 1", "peer bob join", "peer bob rpc LobbyManager ServerAccepted true", "wait 1");
			List<string> seen = game.Run("peer bob rpc RoomManager Player2Ready false", "wait 1");
			Assert.DoesNotContain("rpc Player2Ready False", seen);
			Assert.DoesNotContain("text message: Choose a different team", seen);
		}
		using (TestGame game = LoggedIn())
		{
			game.Run("press LobbyManager RankedMatch", "wait 1", "peer ana join", "peer ana rpc LobbyManager ServerAccepted true", "wait 1", "press RoomManager Brazil");
			Assert.DoesNotContain("rpc Player2Ready False", game.Run("peer ana rpc RoomManager Player2Ready false", "wait 1"));
		}
	}

	[Fact]
	public void ChallengeAFriendAndAcceptAChallenge()
	{
		using (TestGame game = LoggedIn())
		{
			// carl asks first, so ana's request finds his pending one addressed to her and only
			// marks it accepted, leaving one accepted friendship.
			game.Post("friendship.php", "id_user", "3", "username", "ana", "friendship_type", "2");
			game.Post("friendship.php", "id_user", "1", "username", "carl", "friendship_type", "2");
			// Within 15 seconds the friend button offers a challenge; one click opens a room
			// inviting carl, a second click leaves it.
			game.Saw("text buttonText: ^c000FChallenge", game.Run("wait 15"));
			List<string> seen = game.Run("click FriendButton(Clone)", "wait 1");
			game.Saw("photon room ana invite=carl", seen);
			game.Saw("text buttonText: ^c000FCancel Challenge", seen);
			game.Saw("photon left ana", game.Run("click FriendButton(Clone)", "wait 1"));
			game.Run("peer carl open ana");
			game.Saw("text buttonText: ^c000FAccept Fight", game.Run("wait 15"));
			seen = game.Run("click FriendButton(Clone)", "wait 1");
			game.Saw("photon joined carl", seen);
			game.Saw("text message: PLAYER FOUND", seen);
		}
	}

	[Fact]
	public void OnlineRoomSendsChoicesAndTheMasterStartsTheMatch()
	{
		using (TestGame game = LoggedIn())
		{
			List<string> seen = OnlineMatch(game);
			// As master, ana publishes her choices and team, then sends BeSureCanBeReady and
			// LoadLevel and waits in the multiplayer scene for the opponent.
			game.Saw("photon properties team=brazil field=campo-brazil-calango id=1 user=ana score=0 coins=0 formation=0 onfield=false");
			game.Saw("rpc SetTeam brazil");
			game.Saw("rpc Player2Ready True");
			game.Saw("text team2Name: Japan", seen);
			game.Saw("text player2Ready: ^c0F0FREADY", seen);
			game.Saw("rpc BeSureCanBeReady", seen);
			game.Saw("rpc LoadLevel", seen);
			game.Saw("scene multiplayer", seen);
			game.Saw("text message: WAITING FOR OPPONENT", seen);
		}
	}

	[Fact]
	public void OnlineMatchPassesTurnsAndGoalsAndTheMasterReportsTheResult()
	{
		using (TestGame game = LoggedIn())
		{
			OnlineMatch(game);
			// ana creates no ball herself; the one on the field is bob's, at the centre, with his
			// keeper at z 0.66.
			Assert.DoesNotContain("photon instantiate bola", game.Lines);
			BobOnTheField(game);
			Assert.Equal(0.66f, game.Find("goleiro2(Clone)").transform.position.z, 3);
			Assert.Equal(0f, game.Find("ball(Clone)").transform.position.magnitude, 1);
			Assert.Equal(20, game.Lines.FindAll(l => l.StartsWith("photon instantiate botao")).Count);
			dynamic control = game.Static("StaticData", "controlManager");
			Assert.Equal(20, (int)control.enemyPlayers.Count);
			Assert.Equal("bob", (string)game.Static("StaticData", "enemy").user);
			// A kick sends UsedTurn; bob's GoalP2 RPC adds his goal, and a ball ana sees enter
			// goal1 is sent on as GoalP2 too.
			game.Saw("rpc UsedTurn", game.Kick("botao2(Clone)", "ball(Clone)", 100));
			game.Saw("text player2Goals: 1", game.Run("peer bob rpc ControlManager GoalP2", "wait 0.5"));
			game.Run("wait 6", "peer bob rpc ControlManager Player1Turn", "wait 0.5");
			Assert.Equal("Player1", control.turnOwner.ToString());
			game.Find("ball(Clone)").transform.position = game.Find("goal1").transform.position;
			List<string> seen = game.Run("wait 1");
			game.Saw("rpc GoalP2", seen);
			game.Saw("text player2Goals: 2", seen);
			game.Run("wait 6", "peer bob rpc ControlManager Player1Turn", "wait 0.5");
			// With no turns left, ana's kick ends the match 0-2: the server then holds 100 score
			// and 3 coins for bob while ana's coins stay 0.
			control.turns = 0;
			control.turnsPlayer1 = 1;
			game.Kick("botao2(Clone)", "ball(Clone)", 100);
			seen = game.Run("wait 3");
			game.Saw("rpc Player2Turn", seen);
			game.Saw("sound lose", seen);
			game.Saw("analytics Match:0-2", seen);
			Assert.Equal(3, (int)game.Server.Find("bob").coins);
			Assert.Equal(100, (int)game.Server.Find("bob").score);
			Assert.Equal(0, (int)game.Server.Find("ana").coins);
			Assert.Equal("0", (string)game.Component("quantity", "tk2dTextMesh").text);
			// The menu scene loads exactly once after the result.
			Assert.Single(game.Run("wait 6").FindAll(l => l == "scene mainmenu"));
		}
	}

	[Fact]
	public void OpponentWhoLeavesLosesAndADroppedConnectionGoesToTheMenu()
	{
		using (TestGame game = LoggedIn())
		{
			OnlineMatch(game);
			BobOnTheField(game);
			// When bob leaves, ana gets the winner's 100 points and 3 coins.
			List<string> seen = game.Run("peer bob leave", "wait 2");
			game.Saw("text message: Player disconnected", seen);
			game.Saw("analytics Disconnect", seen);
			Assert.Equal(100, (int)game.Server.Find("ana").score);
			Assert.Equal(3, (int)game.Server.Find("ana").coins);
			game.Saw("scene mainmenu", game.Run("wait 6"));
		}
		using (TestGame game = LoggedIn())
		{
			OnlineMatch(game);
			BobOnTheField(game);
			game.Saw("scene mainmenu", game.Run("drop", "wait 3"));
		}
	}

	[Fact]
	public void BuyingASpecialOnlineShowsItsQuantity()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			game.Server.Find("ana").coins = 30;
			game.LogIn("ana", "secret");
			game.Run("press LobbyManager RankedMatch", "wait 1", "peer bob join", "peer bob rpc LobbyManager ServerAccepted true", "wait 1", "press RoomManager Specials");
			Assert.True(game.Component("lock7", "StoreLock").isLocked);
			// lock7 costs 20: buying takes ana from 30 to 10 coins through coins.php, which
			// refuses any purchase that would take coins below zero, and adds one special 7.
			game.Saw("text itemPrice: 20", game.Run("press lock7 Click"));
			List<string> seen = game.Run("press StoreManager Buy", "wait 2");
			Assert.Equal(10, (int)game.Server.Find("ana").coins);
			Assert.False(game.Component("lock7", "StoreLock").isLocked);
			Assert.Equal(1, (int)game.Component("7", "Special").quantity);
			game.Saw("text quantityText: 1", seen);
			game.Run("press lock1 Click");
			Assert.True(game.Find("buyButton") == null);
		}
	}

	[Fact]
	public void TargetAndZoomSpecialsActOnTheOtherPlayer()
	{
		using (TestGame game = OnTheFieldWith(8, 17))
		{
			dynamic control = game.Static("StaticData", "controlManager");
			// One turn left: after the kick it is bob's turn when ana plays specials 8 and 17.
			control.turnsPlayer1 = 1;
			game.Kick("botao2(Clone)", "ball(Clone)", 100);
			game.Saw("rpc Player2Turn", game.Run("wait 3"));
			List<string> seen = game.Run("press 8(Clone) Click", "press 17(Clone) Click", "wait 1");
			game.Saw("rpc ReducedEnemyTarget", seen);
			game.Saw("rpc ForceZoomIn", seen);
			// Using 17 takes it from 1 to 0 on the server; the target cut ends within 40 seconds.
			Assert.Equal(0, (int)game.Server.Find("ana").specials["17"]);
			game.Saw("rpc NormalEnemyTarget", game.Run("wait 40"));
			// bob's ForceZoomIn holds ana's camera at size 0.3 until he cancels it.
			game.Run("peer bob rpc ControlManager ForceZoomIn", "wait 0.5");
			Assert.Equal(0.3f, (float)game.Find("Main Camera").camera.orthographicSize, 3);
			game.Run("peer bob rpc ControlManager CancelZoomInForced", "wait 0.5");
			Assert.NotEqual(0.3f, (float)game.Find("Main Camera").camera.orthographicSize, 3);
		}
	}

	[Fact]
	public void OwnBoostsAndTheOtherPlayersCutsOverlapAndBothEnd()
	{
		using (TestGame game = OnTheFieldWith(5, 7))
		{
			game.Run("press 5(Clone) Click", "press 7(Clone) Click", "peer bob rpc SpecialsManager ReducedEnemyForce", "peer bob rpc SpecialsManager ReducedEnemyTarget");
			// With ana's boosts and bob's cuts all active, force is 0.0625 and target distance 0;
			// after 41 seconds and bob's ending RPCs they are 0.1 and 0.12.
			Assert.Equal(0.0625f, (float)game.Static("StaticData", "maxPlayerForce"), 4);
			Assert.Equal(0f, (float)game.Static("StaticData", "targetDistance"), 4);
			game.Run("wait 41", "peer bob rpc SpecialsManager NormalEnemyForce", "peer bob rpc SpecialsManager NormalEnemyTarget");
			Assert.Equal(0.1f, (float)game.Static("StaticData", "maxPlayerForce"), 4);
			Assert.Equal(0.12f, (float)game.Static("StaticData", "targetDistance"), 4);
		}
	}

	[Fact]
	public void OnlyTheMasterReportsTheResult()
	{
		using (TestGame game = LoggedIn())
		{
			// bob opens first, so ana joins his room and he is master: she sends no LoadLevel and
			// loads on his.
			game.Run("peer bob open", "press LobbyManager RankedMatch", "wait 1", "press RoomManager Brazil", "press RoomManager UpdateMiniField", "press RoomManager Ready");
			BobReady(game, "wait 4");
			Assert.DoesNotContain("rpc LoadLevel", game.Lines);
			game.Saw("scene multiplayer", game.Run("peer bob rpc RoomManager LoadLevel", "wait 2"));
			BobOnTheField(game);
			dynamic control = game.Static("StaticData", "controlManager");
			// After bob's Player2Turn, one turn for player 2 and none left make ana's kick the
			// last; the 0-0 draw leaves both accounts' coins at 0, since ana is not master.
			game.Run("peer bob rpc ControlManager Player2Turn", "wait 0.5");
			control.turns = 0;
			control.turnsPlayer2 = 1;
			game.Kick("botao1(Clone)", "ball(Clone)", 100);
			game.Saw("sound draw", game.Run("wait 3"));
			Assert.Equal(0, (int)game.Server.Find("ana").coins);
			Assert.Equal(0, (int)game.Server.Find("bob").coins);
		}
	}
}
