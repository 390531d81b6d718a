/*
 * Drives sign-up, login and the lobby through TestGame commands and checks the lines the game
 * reports, with the in-memory account server answering its requests; a second game built from the
 * first one's Prefs path shows what was saved.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class AccountTests
{
	[Fact]
	public void SignUpChecksFieldsCreatesAccountAndRefusesATakenName()
	{
		using (TestGame game = new TestGame())
		{
			// The two-letter name fails the client's check; the three-letter ana typed next gets
			// past it, as the password message that follows shows.
			game.Run("press StartManager PlayOnline", "wait 1", "press LoginManager Signup", "type user an", "type pass secret", "type pass2 secret");
			game.Saw("text message: ^cF00FUSERNAME IS INVALID", game.Run("press SignupManager CreateAccount"));
			game.Run("type user ana", "type pass ab");
			game.Saw("text message: ^cF00FPASSWORD IS INVALID", game.Run("press SignupManager CreateAccount"));
			// secreT differs from secret only in case, so the check that the two password fields
			// are equal is case-sensitive.
			game.Run("type pass secret", "type pass2 secreT");
			game.Saw("text message: ^cF00FPASSWORD FIELDS MUST BE EQUAL", game.Run("press SignupManager CreateAccount"));
			game.Run("type pass2 secret", "type email ana@mail.test");
			List<string> seen = game.Run("press SignupManager CreateAccount", "wait 2");
			game.Saw("text message: ^c0F0FUSER CREATED WITH SUCCESS", seen);
			game.Saw("input usernameInput: ana", seen);
			game.Saw("show loginPanel", seen);
			// ANA collides with ana because the server's Signup looks names up with
			// OrdinalIgnoreCase and answers 2, which the game shows as the already-exists message.
			game.Run("press LoginManager Signup", "type user ANA", "type pass other", "type pass2 other");
			game.Saw("text message: ^cF00FUSERNAME ALREADY EXISTS", game.Run("press SignupManager CreateAccount", "wait 1"));
			seen = game.Run("press SignupManager Back", "wait 1");
			game.Saw("hide signupPanel", seen);
			game.Saw("show loginPanel", seen);
		}
	}

	[Fact]
	public void OutdatedVersionKeepsLoginOutOfReach()
	{
		// get_settings.php announces 0.10.0 here; in the second game, announcing 0.9.19, the same
		// login reaches the lobby, so only the announced version differs between the runs.
		using (TestGame game = new TestGame(null, "--last-version", "0.10.0"))
		{
			game.Account("ana", "secret1");
			List<string> seen = game.LogIn("ana", "secret1");
			game.Saw("text message: Version outdated. Please update to 0.10.0", seen);
			game.Saw("no button LoginManager Login", seen);
			Assert.DoesNotContain("show lobbyPanel", seen);
			seen = game.Run("press LoginManager Back");
			game.Saw("show startPanel", seen);
			game.Saw("hide loginPanel", seen);
		}
		using (TestGame same = new TestGame(null, "--last-version", "0.9.19"))
		{
			same.Account("ana", "secret1");
			same.Saw("show lobbyPanel", same.LogIn("ana", "secret1"));
		}
	}

	[Fact]
	public void LoginRefusesWrongPasswordThenOpensLobbyAndRemembersName()
	{
		string prefs;
		using (TestGame game = new TestGame())
		{
			prefs = game.Prefs;
			game.Account("ana", "secret");
			// login.php answers 0 when the password does not match; the retry below retypes only
			// the password field.
			game.Saw("text messageLabel: ^cF00FUSER OR PASSWORD INVALID", game.LogIn("ana", "wrong"));
			List<string> seen = game.Run("type passwordInput secret", "press LoginManager Login", "wait 2");
			game.Saw("photon connected", seen);
			game.Saw("show lobbyPanel", seen);
			game.Saw("text userName: ana", seen);
			game.Saw("text userRanking: ^C660000FFE", seen);
			Assert.True((bool)game.Static("PhotonNetwork", "connected"));
		}
		// Built from the first game's Prefs path, the new game fills the username box with ana, so
		// the name was written to that file.
		using (TestGame again = new TestGame(prefs))
			again.Saw("input usernameInput: ana", again.Run("press StartManager PlayOnline", "wait 2"));
	}

	[Fact]
	public void LobbyRanksUsersByPeriodAndLogsOutWhenTheConnectionDrops()
	{
		using (TestGame game = new TestGame())
		{
			game.Account("ana", "secret");
			game.Account("bob", "pw1");
			// Bob's 12000 points are dated ten days back, so they count in the global and 30-day
			// lists but not in the 1-day or 7-day ones.
			game.Server.Clock = (Func<DateTime>)(() => DateTime.UtcNow.AddDays(-10));
			game.Post("score.php", "id_user", "2", "score", "12000", "score_type", "1");
			game.Server.Clock = (Func<DateTime>)(() => DateTime.UtcNow);
			game.Post("score.php", "id_user", "1", "score", "150", "score_type", "1");
			// score.php caps a loss at the current total: max(-400, -150) adds -150, so ana goes
			// 150, 0, then 100, and every window holding all three entries sums to 100.
			game.Post("score.php", "id_user", "1", "score", "-400", "score_type", "2");
			game.Post("score.php", "id_user", "1", "score", "100", "score_type", "1");
			List<string> seen = game.LogIn("ana", "secret");
			game.Saw("text userScore: 100", seen);
			game.Saw("text countOfPlayers: 1", seen);
			game.Saw("text userPing: ^c0F0F0", seen);
			game.Saw("text usersText: ^c000F   1. bob\n   ^c666F2. ana^c000F\n", seen);
			game.Saw("text rankingsText: ^CD90000FFB\n^C660000FFE\n", seen);
			// The weekly list holds only ana, since bob's entry is older than seven days; the
			// monthly list brings bob back above her.
			game.Saw("text usersText: ^c000F   ^c666F1. ana^c000F\n", game.Run("press LobbyManager WeeklyTab"));
			game.Saw("text usersText: ^c000F   1. bob\n   ^c666F2. ana^c000F\n", game.Run("press LobbyManager MonthlyTab"));
			seen = game.Run("drop", "wait 3");
			game.Saw("hide lobbyPanel", seen);
			game.Saw("scene mainmenu", seen);
		}
	}
}
