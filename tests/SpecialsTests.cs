/*
 * Drives the game through TestGame to check specials, first choosing them in the room before a
 * match and then using them during a match until their effects wear off. Each test builds its own
 * TestGame. Run returns only the lines printed during that call, so Saw and the assertions look at
 * the effects of just those steps. Timing comes from wait commands, so the lifetimes checked
 * depend on the waits adding up to more than each effect's duration.
 */
using System.Collections.Generic;
using Xunit;

public class SpecialsTests
{
	[Fact]
	public void RoomFillsThreeSlotsWithoutDuplicates()
	{
		using (TestGame game = new TestGame())
		{
			// Quick match on Easy reaches the room where specials are picked, without going
			// through StartMatch.
			game.Run("press StartManager QuickMatch", "press StartManager Easy");
			game.Saw("show specialsGroup", game.Run("press RoomManager Specials"));
			// Picking special 7 puts it in slot one and shrinks its clone's sprite to a 0.3 scale.
			game.Run("press 7 Click");
			Assert.Equal(7, game.Static("StaticData", "special1"));
			Assert.Equal(0.3f, (float)game.Component("7(Clone)", "tk2dSprite").scale.x, 3);
			// Pressing the same special again is refused with a message instead of filling a
			// second slot.
			game.Saw("text message: Special already chosen", game.Run("press 7 Click"));
			// With 7 in slot one, 9 and 12 fill slots two and three, so 15 finds no free slot and
			// no clone of it appears.
			game.Run("press 9 Click", "press 12 Click", "press 15 Click");
			Assert.Equal(12, game.Static("StaticData", "special3"));
			Assert.True(game.Find("15(Clone)") == null);
			// Pressing a chosen special's clone removes it and frees its slot, here slot two.
			game.Run("press 9(Clone) Click");
			Assert.Equal(0, game.Static("StaticData", "special2"));
			// AddRandomSpecial fills the freed slot with some nonzero special; which one is not
			// checked.
			game.Run("press RoomManager AddRandomSpecial");
			Assert.NotEqual(0, game.Static("StaticData", "special2"));
		}
	}
}

public class MatchSpecialsTests
{
	/// <summary>
	/// Hands the turn to Player2. With player one set to one turn left, a short kick uses it up,
	/// and 2.5 seconds later the turn owner must have changed.
	/// </summary>
	static void EnemyTurn(TestGame game)
	{
		game.Static("StaticData", "controlManager").turnsPlayer1 = 1;
		game.Kick("player1Button1", "ball", 100);
		game.Run("wait 2.5");
		Assert.Equal("Player2", game.Static("StaticData", "controlManager").turnOwner.ToString());
	}

	[Fact]
	public void KeeperSpecialsAndExtraPlaysActThenEndOnTime()
	{
		using (TestGame game = new TestGame())
		{
			// Specials 1, 4 and 10 fill the three slots; StartMatch also presses Ready and waits
			// 10 seconds for play to begin.
			game.StartMatch(1, 4, 10);
			// All three fire at once with a special sound each; together they give 7 turns, a 1.25
			// keeper scale and a blocked second keeper.
			List<string> seen = game.Run("press 1(Clone) Click", "press 4(Clone) Click", "press 10(Clone) Click", "wait 2");
			Assert.Equal(3, seen.FindAll(l => l == "sound special").Count);
			game.Saw("text player1Turns: 7", seen);
			Assert.Equal(1.25f, (float)game.Find("goalKeeper1").transform.localScale.x, 3);
			Assert.True(game.Static("StaticData", "goalkeeperManager").isGoalKeeper2Blocked);
			// Special 10's clone is gone 3.5 seconds after use, but 1's is still there.
			game.Run("wait 1.5");
			Assert.True(game.Find("10(Clone)") == null);
			// Pressing a special that is already active plays no sound, so it cannot be used
			// twice.
			Assert.Empty(game.Run("press 1(Clone) Click").FindAll(l => l == "sound special"));
			// A further 40 seconds outlasts the timed effects: keeper scale back to 1, block
			// lifted, clone removed and slot one cleared.
			game.Run("wait 40");
			Assert.Equal(1f, (float)game.Find("goalKeeper1").transform.localScale.x, 3);
			Assert.False(game.Static("StaticData", "goalkeeperManager").isGoalKeeper2Blocked);
			Assert.True(game.Find("1(Clone)") == null);
			Assert.Equal(0, game.Static("StaticData", "special1"));
		}
	}

	[Fact]
	public void ForceTargetAndSizeSpecialsActThenEndOnTime()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(5, 7, 12);
			// Specials 5, 7 and 12 raise max player force from 0.1 to 0.125, triple target
			// distance from 0.12 to 0.36 and scale player1Button3 to 1.2.
			game.Run("press 5(Clone) Click", "press 7(Clone) Click", "press 12(Clone) Click");
			Assert.Equal(0.125f, (float)game.Static("StaticData", "maxPlayerForce"), 4);
			Assert.Equal(0.36f, (float)game.Static("StaticData", "targetDistance"), 4);
			Assert.Equal(1.2f, (float)game.Find("player1Button3").transform.localScale.x, 3);
			// All ten player-one buttons must lie between -0.45 and 0.45 on x after the specials.
			for (int i = 1; i <= 10; i++)
				Assert.InRange((float)game.Find("player1Button" + i).transform.position.x, -0.45f, 0.45f);
			// A 400-pixel drag still counts one ball touch within 2 seconds.
			game.Kick("player1Button1", "ball", 400);
			game.Saw("text player1BallTouches: Ball touches: 1", game.Run("wait 2"));
			// With the earlier waits, 41 seconds outlasts these effects, and each value returns to
			// its default.
			game.Run("wait 41");
			Assert.Equal(0.1f, (float)game.Static("StaticData", "maxPlayerForce"), 4);
			Assert.Equal(0.12f, (float)game.Static("StaticData", "targetDistance"), 4);
			Assert.Equal(1f, (float)game.Find("player1Button3").transform.localScale.x, 3);
		}
	}

	[Fact]
	public void EnemySizeAndResetSpecials()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(2, 3, 16);
			game.Kick("player1Button1", "ball", 100);
			// The specials are pressed half a second after a kick. They shrink the enemy keeper to
			// 0.75 and an enemy button to 0.8, and put player1Button1 at x -0.04.
			game.Run("wait 0.5", "press 2(Clone) Click", "press 3(Clone) Click", "press 16(Clone) Click", "wait 2");
			Assert.Equal(0.75f, (float)game.Find("goalKeeper2").transform.localScale.x, 3);
			Assert.Equal(0.8f, (float)game.Find("player2Button1").transform.localScale.x, 3);
			Assert.Equal(-0.04f, (float)game.Find("player1Button1").transform.position.x, 3);
			// 40 seconds later both enemy sizes are back to 1.
			game.Run("wait 40");
			Assert.Equal(1f, (float)game.Find("goalKeeper2").transform.localScale.x, 3);
			Assert.Equal(1f, (float)game.Find("player2Button1").transform.localScale.x, 3);
		}
	}

	[Fact]
	public void MovingAnEnemyButtonLastsOneKick()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(15);
			// Using special 15 sets a flag that lets the next drag move an enemy button.
			game.Run("press 15(Clone) Click");
			Assert.True(game.Static("StaticData", "specialsManager").isUsingPowerUpToMoveEnemy);
			// Dragging player2Button9 away from player2Button10 sets it moving faster than 0.1 and
			// clears the flag, so the effect covers exactly one kick.
			game.Kick("player2Button9", "player2Button10", 100);
			Assert.True((float)game.Find("player2Button9").rigidbody.velocity.magnitude > 0.1f);
			Assert.False(game.Static("StaticData", "specialsManager").isUsingPowerUpToMoveEnemy);
			game.Run("wait 1.5");
			Assert.True(game.Find("15(Clone)") == null);
		}
	}

	[Fact]
	public void EnemyTurnSpecialsWaitForTheEnemysTurn()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(6, 9, 18);
			// During player one's own turn specials 6, 9 and 18 do nothing, and no special sound
			// plays.
			Assert.Empty(game.Run("press 6(Clone) Click", "press 9(Clone) Click", "press 18(Clone) Click").FindAll(l => l == "sound special"));
			EnemyTurn(game);
			// Once Player2 owns the turn they fire: AI force halves to 0.05, player1Button5 turns
			// kinematic and turn time drops to 3 seconds.
			game.Run("press 6(Clone) Click", "press 9(Clone) Click", "press 18(Clone) Click");
			Assert.Equal(0.05f, (float)game.Static("StaticData", "maxAIForce"), 4);
			Assert.True(game.Find("player1Button5").rigidbody.isKinematic);
			Assert.Equal(3f, (float)game.Static("StaticData", "turnTime"), 3);
			// After 15 seconds the turn is back with Player1, turn time is 15 again and 18's clone
			// is gone; the force cut and kinematic button last until a further 30 seconds.
			game.Run("wait 15");
			Assert.Equal("Player1", game.Static("StaticData", "controlManager").turnOwner.ToString());
			Assert.Equal(15f, (float)game.Static("StaticData", "turnTime"), 3);
			Assert.True(game.Find("18(Clone)") == null);
			game.Run("wait 30");
			Assert.Equal(0.1f, (float)game.Static("StaticData", "maxAIForce"), 4);
			Assert.False(game.Find("player1Button5").rigidbody.isKinematic);
		}
	}

	[Fact]
	public void ForceBoostAndComputerForceCutOverlapAndBothEnd()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(5, 6);
			// Special 5 is used on player one's turn and 6 on the enemy's, so their timers
			// overlap; 41 seconds after the second, both forces are back at 0.1.
			game.Run("press 5(Clone) Click");
			EnemyTurn(game);
			game.Run("press 6(Clone) Click", "wait 41");
			Assert.Equal(0.1f, (float)game.Static("StaticData", "maxPlayerForce"), 4);
			Assert.Equal(0.1f, (float)game.Static("StaticData", "maxAIForce"), 4);
		}
	}

	[Fact]
	public void FewerEnemyPlaysOnlyWhileTheEnemyHasThreeLeft()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch(11);
			// Special 11 is refused on player one's turn, refused again while Player2 has 2 turns,
			// and accepted at 4, which leaves at most 2.
			Assert.Empty(game.Run("press 11(Clone) Click").FindAll(l => l == "sound special"));
			EnemyTurn(game);
			dynamic control = game.Static("StaticData", "controlManager");
			control.turnsPlayer2 = 2;
			Assert.Empty(game.Run("press 11(Clone) Click").FindAll(l => l == "sound special"));
			control.turnsPlayer2 = 4;
			game.Saw("sound special", game.Run("press 11(Clone) Click"));
			Assert.True(control.turnsPlayer2 <= 2);
		}
	}
}

public class CameraTests
{
	[Fact]
	public void TwoFingersZoomAndPanWithinBounds()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			dynamic camera = game.Find("Main Camera").camera;
			// Spreading two fingers from 80 to 160 pixels apart zooms in below the default size of
			// 0.75.
			game.Run("fingers 600 360 680 360", "fingers 560 360 720 360");
			Assert.True(camera.orthographicSize < 0.75f);
			// Spreading across the full 1280-pixel width stops at the 0.3 limit.
			Assert.Contains(game.Run("fingers 200 360 1100 360", "fingers 0 360 1280 360", "look Main Camera"), l => l.EndsWith("orthographicSize 0.300"));
			// After zooming in again, pinching the fingers together zooms back out but stops at
			// 0.75.
			game.Run("fingers 640 360 640 360", "fingers 610 360 670 360", "fingers 560 360 720 360", "fingers 0 360 1280 360", "fingers 620 360 660 360", "fingers 630 360 650 360");
			Assert.Equal(0.75f, (float)camera.orthographicSize, 3);
			// An empty fingers command lifts both fingers; the pair then moves up 40 pixels
			// together, panning x to -0.08.
			game.Run("fingers", "fingers 600 360 680 360", "fingers 600 400 680 400");
			Assert.Equal(-0.08f, (float)camera.transform.position.x, 3);
			// Eight more 60-pixel steps would pan far, yet x must stay within -0.53 to -0.4.
			for (int i = 0; i < 8; i++)
				game.Run("fingers 600 " + (400 + 60 * (i + 1)) + " 680 " + (400 + 60 * (i + 1)));
			Assert.InRange((float)camera.transform.position.x, -0.53f, -0.4f);
			game.Run("fingers");
		}
	}

	[Fact]
	public void ForcedZoomHoldsUntilCancelled()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			dynamic control = game.Static("StaticData", "controlManager");
			dynamic camera = game.Find("Main Camera").camera;
			// While forced, the 0.3 size and 25 field of view hold even against finger gestures.
			control.ForceZoomIn();
			game.Run("wait 0.1", "fingers 600 360 680 360", "fingers 640 360 640 360", "fingers");
			Assert.Equal(0.3f, (float)camera.orthographicSize, 3);
			Assert.Equal(25f, (float)camera.fieldOfView, 3);
			// After cancelling, 0.1 seconds is enough for the size to return to 0.75.
			control.CancelZoomInForced();
			game.Run("wait 0.1");
			Assert.Equal(0.75f, (float)camera.orthographicSize, 3);
		}
	}

	[Fact]
	public void CameraFollowsItsPathAtTheEndAndReturns()
	{
		using (TestGame game = new TestGame())
		{
			game.StartMatch();
			dynamic control = game.Static("StaticData", "controlManager");
			// With no turns left and player one at a single turn, this kick ends play and the
			// camera path starts.
			control.turns = 0;
			control.turnsPlayer1 = 1;
			game.Kick("player1Button1", "ball", 100);
			List<string> seen = game.Run("wait 2");
			game.Saw("camera path start", seen);
			game.Run("wait 1");
			Assert.True(game.Find("Main Camera").transform.position.y < 0.95f);
			// Waits in 0.1-second steps, up to 10 seconds, until the path reports its end.
			for (int i = 0; i < 100 && !game.Lines.Contains("camera path end"); i++)
				game.Run("wait 0.1");
			// 1.6 seconds later the camera is back at height 1 and pitched 90 degrees, looking
			// straight down.
			game.Run("wait 1.6");
			Assert.Equal(1f, (float)game.Find("Main Camera").transform.position.y, 3);
			Assert.Equal(90f, (float)game.Find("Main Camera").transform.rotation.eulerAngles.x, 3);
		}
	}
}
