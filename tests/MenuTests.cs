/*
 * Checks the main menu: panel switching and outside links, the aiLevel each difficulty sets, the
 * language and mute choices a second game reads back from the first game's Prefs file, the team
 * grid in the room, and a few scene objects.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuButtonsSwitchPanelsAndOpenLinks()
	{
		using (TestGame game = new TestGame())
		{
			List<string> seen = game.Run("press StartManager Credits");
			game.Saw("show creditsPanel", seen);
			game.Saw("show bgCredits", seen);
			game.Saw("show startPanel", game.Run("press StartManager Back"));
			game.Saw("show tutorialPanel", game.Run("press StartManager Tutorial"));
			game.Run("press StartManager Back", "press StartManager QuickMatch");
			seen = game.Run("press StartManager Hard");
			game.Saw("show roomPanel", seen);
			game.Saw("hide singleplayerPanel", seen);
			// Hard stores aiLevel 3 and Easy stores 1; Surrender goes back to the start panel
			// between the two picks.
			Assert.Equal(3, game.Static("StaticData", "aiLevel"));
			game.Run("press RoomManager Surrender", "press StartManager QuickMatch", "press StartManager Easy");
			Assert.Equal(1, game.Static("StaticData", "aiLevel"));
			seen = game.Run("press RoomManager Surrender", "press StartManager Like", "press StartManager Website", "press StartManager Email", "press StartManager Callalor");
			// Each of the four link buttons reports one url line.
			Assert.Equal(4, seen.FindAll(l => l.StartsWith("url ")).Count);
			game.Saw("url mailto:contact@game.example", seen);
		}
	}

	[Fact]
	public void LanguageButtonsTranslateLaterTextsAndAreRemembered()
	{
		string prefs;
		using (TestGame game = new TestGame())
		{
			prefs = game.Prefs;
			game.Run("press StartManager Br", "press StartManager QuickMatch", "press StartManager Normal");
			// Br changes texts built afterwards, so the stadium name shows in Portuguese; the
			// second game starts that way from the saved Prefs, and Us turns it back.
			game.Saw("text fieldNameText: Estádio Calango", game.Run("press RoomManager Stadium"));
		}
		using (TestGame again = new TestGame(prefs))
		{
			again.Run("press StartManager QuickMatch", "press StartManager Normal");
			again.Saw("text fieldNameText: Estádio Calango", again.Run("press RoomManager Stadium"));
			again.Run("press RoomManager Surrender", "press StartManager Us", "press StartManager QuickMatch", "press StartManager Normal", "press RoomManager Stadium");
			again.Saw("text fieldNameText: Brosno Stadium", again.Run("press RoomManager FieldLeft"));
		}
	}

	[Fact]
	public void MuteSilencesSoundAndIsRememberedUntilUnmuted()
	{
		string prefs;
		using (TestGame game = new TestGame())
		{
			prefs = game.Prefs;
			game.Saw("sound intro");
			List<string> seen = game.Run("press MainMenuManager Mute");
			game.Saw("hide volumeButton", seen);
			game.Saw("show muteButton", seen);
		}
		using (TestGame again = new TestGame(prefs))
		{
			// The second game starts muted from the saved Prefs; the third starts with sound, so
			// the unmute was saved as well.
			again.Saw("sound intro (silent)");
			Assert.True(again.Find("muteButton").activeSelf);
			again.Saw("show volumeButton", again.Run("press MainMenuManager UnMute"));
		}
		using (TestGame third = new TestGame(prefs))
			third.Saw("sound intro");
	}

	[Fact]
	public void TeamGridLaysFlagsInARowAndPicksTheOneAtTheMarker()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("press StartManager QuickMatch", "press StartManager Easy", "wait 0.2");
			game.Saw("text teamName: brazil");
			dynamic first = game.Find("TeamGrid").transform.GetChild(0);
			dynamic second = game.Find("TeamGrid").transform.GetChild(1);
			Assert.Equal(0.38f, second.position.x - first.position.x, 3);
			// Dragging botao(Clone)#8 onto the waypoint picks cameroon, so the chosen team follows
			// the flag left at the marker.
			game.Run("touch botao(Clone)#8", "move waypoint", "release waypoint");
			game.Saw("text teamName: cameroon", game.Run("wait 0.2"));
			dynamic enemy = game.Find("enemyButton");
			Assert.False(enemy.renderer.enabled);
			// The enemy button stays hidden until roomManager has isPlayer2Ready set, and shows
			// within the next 0.1 seconds.
			game.Static("StaticData", "roomManager").isPlayer2Ready = true;
			game.Run("wait 0.1");
			Assert.True(enemy.renderer.enabled);
		}
	}

	[Fact]
	public void LogViewerDecorationAndTestMove()
	{
		using (TestGame game = new TestGame())
		{
			dynamic decoration = game.Find("decoration").transform;
			float before = decoration.eulerAngles.y;
			game.Run("wait 0.5");
			// Half a second adds 50 degrees, so decoration turns at 100 degrees a second; the
			// modulo follows eulerAngles wrapping into 0 to 360.
			Assert.Equal((before + 50f) % 360f, decoration.eulerAngles.y, 1);
			Assert.Contains(game.Run("key A", "look testObject1"), l => l.StartsWith("look testObject1: position (1.000, 0.050, 0.000)"));
			game.Account("ana", "secret1");
			game.LogIn("ana", "secret1");
			// Logout disconnects from Photon, and the log viewer records the
			// OnDisconnectedFromPhoton callback.
			game.Saw("logview log OnDisconnectedFromPhoton", game.Run("press LobbyManager Logout"));
		}
	}
}
