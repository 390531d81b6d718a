/*
 * Plays single-player rooms and matches against the computer through touches, waits and presses,
 * then checks the reported lines and state read from StaticData. Each test starts a new TestGame,
 * and most reach a fresh kickoff through StartMatch.
 */
using System.Collections.Generic;
using Xunit;

public class MatchTests
{
	[Fact]
	public void RoomChecksEachChoiceBeforeReady()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("press StartManager QuickMatch", "press StartManager Easy");
			// Ready checks the choices in order: team, then opponent, then stadium, each message
			// appearing until the earlier choices are made.
			game.Saw("text message: You must choose a team", game.Run("press RoomManager Ready"));
			game.Run("press RoomManager Brazil");
			game.Saw("text message: You must choose your opponent", game.Run("press RoomManager Ready"));
			List<string> seen = game.Run("press RoomManager China", "wait 2");
			game.Saw("show fieldsGroup", seen);
			Assert.Equal(0.5f, game.Find("arrow").transform.position.x, 2);
			game.Saw("text message: You must choose a stadium", game.Run("press RoomManager Ready"));
			// From the starting stadium two steps left reach Brosno and a third reaches
			// Zarangollo; one step right then shows Santarosa.
			seen = game.Run("press RoomManager FieldLeft", "press RoomManager FieldLeft");
			game.Saw("text fieldNameText: Brosno Stadium", seen);
			game.Saw("text fieldCountryText: Argentina", seen);
			seen = game.Run("press RoomManager FieldLeft");
			game.Saw("text fieldNameText: Zarangollo Stadium", seen);
			game.Saw("text fieldCountryText: Spain", seen);
			game.Saw("text fieldNameText: Santarosa Stadium", game.Run("press RoomManager FieldRight"));
			// After going back through the team and stadium steps and picking Brazil again, Ready
			// answers with the different-team message.
			game.Run("press RoomManager Team", "press RoomManager Brazil", "press RoomManager Stadium", "press RoomManager FieldRight", "press RoomManager FieldRight",
				"press RoomManager UpdateMiniField");
			game.Saw("text message: Choose a different team", game.Run("press RoomManager Ready"));
			game.Saw("show startPanel", game.Run("press RoomManager Surrender"));
		}
	}

	[Fact]
	public void ReadyCountsDownAndLoadsTheMatchWithTheChoices()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("press StartManager QuickMatch", "press StartManager Easy", "press RoomManager Italy", "press RoomManager Croatia",
				"press RoomManager UpdateMiniField");
			List<string> seen = game.Run("press RoomManager Ready", "wait 8");
			// IndexOf gives -1 for a missing line, so these checks fail when 1... or the scene
			// line never appears, though not when 3... or GO!!! is missing.
			Assert.True(seen.IndexOf("text message: 1...") > seen.IndexOf("text message: 3..."));
			Assert.True(seen.IndexOf("scene singleplayer") > seen.IndexOf("text message: GO!!!"));
			// No stadium button was pressed, so the field loads with campo-brazil-calango, the
			// stadium the room starts on.
			Assert.Equal("campo-brazil-calango", game.Find("campoModel").renderer.material.mainTexture.name);
			Assert.Equal("italy", game.Find("player1Button1").renderer.material.mainTexture.name);
			Assert.Equal("croatia", game.Find("goalKeeper2").renderer.material.mainTexture.name);
			game.Saw("sound whistle", seen);
			game.Saw("text turns: Turns Left: 15", seen);
			game.Saw("text player1Turns: 5", seen);
		}
	}

	[Fact]
	public void KicksDrawDotsAreCappedUseTurnsAndPassToTheComputer()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			float[] at = game.ScreenOf("player1Button1");
			// Dragging 60 pixels away draws the aiming dots; moving back to 8 pixels and releasing
			// there leaves turnsPlayer1 at 5, so a pull that short is no kick.
			game.Run("touch player1Button1", "move " + (at[0] + 60) + " " + (at[1] + 60));
			Assert.NotEmpty(game.Call("UnityEngine.GameObject", "FindGameObjectsWithTag", "Dot"));
			game.Run("move " + at[0] + " " + (at[1] + 8), "release " + at[0] + " " + (at[1] + 8));
			Assert.Equal(5, (int)game.Static("StaticData", "controlManager").turnsPlayer1);
			List<string> seen = game.Kick("player1Button1", "ball", 400);
			game.Saw("text player1Turns: 4", seen);
			Assert.InRange((float)game.Find("player1Button1").rigidbody.velocity.magnitude, 0.09f / 30f / 0.0035f, 0.1f / 30f / 0.0035f);
			seen = game.Run("wait 2");
			game.Saw("text player1BallTouches: Ball touches: 1", seen);
			// With no kick for 15 seconds the count still drops from 4 to 3.
			game.Saw("text player1Turns: 3", game.Run("wait 15"));
			// Spending the last three turns hands over: the computer gets 5 turns, the match
			// counter falls from 15 to 14, and its first kick leaves it 4.
			for (int i = 0; i < 3; i++)
				game.Kick("player1Button" + (3 + i), "ball", 100);
			seen = game.Run("wait 12");
			game.Saw("text player2Turns: 5", seen);
			game.Saw("text turns: Turns Left: 14", seen);
			game.Saw("text player2Turns: 4", seen);
			Assert.True((float)game.Find("goalKeeper2").transform.position.z != 0.66f || (float)game.Find("goalKeeper2").transform.position.x != 0f);
		}
	}

	[Fact]
	public void FirstKickMustTouchTheBallAndMessagesClear()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			// Touching and releasing in place is not a kick and gives no message; kicking a
			// teammate first does, and puts player1Button4 back at x 0.3.
			List<string> seen = game.Run("touch player1Button4", "wait 1.5", "release player1Button4");
			Assert.DoesNotContain("text message: First kick needs to be on the ball", seen);
			game.Kick("player1Button4", "player1Button3", 100);
			seen = game.Run("wait 1.5");
			game.Saw("text message: First kick needs to be on the ball", seen);
			Assert.Equal(0.3f, game.Find("player1Button4").transform.position.x, 3);
			// An empty message line shows the text was cleared within ten seconds.
			game.Saw("text message: ", game.Run("wait 10"));
		}
	}

	[Fact]
	public void OwnKeeperIsDraggedInsideItsGoalArea()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			float[] keeper = game.ScreenOf("goalKeeper1");
			game.Run("touch goalKeeper1", "move " + keeper[0] + " " + (keeper[1] + 40), "wait 2", "release " + keeper[0] + " " + (keeper[1] + 40));
			Assert.True(game.Find("goalKeeper1").transform.position.x > 0.06f);
			game.Run("touch goalKeeper2");
			Assert.True(game.Static("StaticData", "goalkeeperManager").selectGoalkeeper == null);
		}
	}

	[Fact]
	public void GoalCountsAndTheOtherSideKicksOff()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			dynamic ball = game.Find("ball").transform;
			// The ball set on goal2 scores for player 1; after the 6-second pause player 2 kicks
			// off with the ball at z 0 and player1Button1 at x -0.3, and the mirror case below
			// ends the same way.
			ball.position = game.Find("goal2").transform.position;
			List<string> seen = game.Run("wait 1");
			game.Saw("sound goal", seen);
			game.Saw("show goalSprite", seen);
			game.Saw("text player1Goals: 1", seen);
			seen = game.Run("wait 6");
			game.Saw("hide goalSprite", seen);
			Assert.Equal("Player2", game.Static("StaticData", "controlManager").turnOwner.ToString());
			Assert.Equal(0f, (float)game.Find("ball").transform.position.z, 3);
			Assert.Equal(-0.3f, (float)game.Find("player1Button1").transform.position.x, 3);
			ball.position = game.Find("goal1").transform.position;
			game.Saw("text player2Goals: 1", game.Run("wait 1"));
			game.Run("wait 6");
			Assert.Equal("Player1", game.Static("StaticData", "controlManager").turnOwner.ToString());
			Assert.Equal(-0.3f, (float)game.Find("player2Button1").transform.position.x, 3);
		}
	}

	[Theory]
	[InlineData(0, 0, "draw")]
	[InlineData(2, 1, "win")]
	[InlineData(0, 1, "lose")]
	public void LastTurnShowsTheResultAndReturnsToTheMenu(int mine, int theirs, string result)
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			dynamic control = game.Static("StaticData", "controlManager");
			// No match turns left and one turn for player 1 make the next kick the last, so each
			// data row's score decides the outcome shown.
			control.turns = 0;
			control.turnsPlayer1 = 1;
			control.goalsPlayer1 = mine;
			control.goalsPlayer2 = theirs;
			game.Kick("player1Button1", "ball", 100);
			List<string> seen = game.Run("wait 3");
			Assert.True((bool)control.isLocked);
			game.Saw("sound " + result, seen);
			game.Saw("show " + (result == "win" ? "winner" : result == "lose" ? "loser" : "draw"), seen);
			game.Saw("scene mainmenu", game.Run("wait 8"));
		}
	}

	[Fact]
	public void FormationChangeIsSavedAndUsedAtTheNextReset()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			game.Saw("show formation", game.Run("press HudManager Formation"));
			game.Saw("text formationText: Formation: 4-3-3", game.Run("press TacticalManager Formation1"));
			game.Run("press HudManager CloseFormation");
			Assert.Contains("\"Formation\":1", System.IO.File.ReadAllText(game.Prefs));
			// A first kick on a teammate resets the positions, and with formation 1 saved
			// player1Button5 comes back at x -0.2.
			game.Kick("player1Button5", "player1Button6", 100);
			game.Run("wait 1.5");
			Assert.Equal(-0.2f, game.Find("player1Button5").transform.position.x, 3);
		}
	}

	[Fact]
	public void HudSettingsMuteAndSurrender()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			game.Saw("show settings", game.Run("press HudManager Settings"));
			List<string> seen = game.Run("press HudManager Mute");
			game.Saw("hide volumeButton", seen);
			game.Saw("show muteButton", seen);
			game.Saw("show volumeButton", game.Run("press HudManager UnMute"));
			game.Saw("hide settings", game.Run("press HudManager Settings"));
			game.Saw("scene mainmenu", game.Run("press HudManager Surrender", "wait 3"));
		}
	}
}
