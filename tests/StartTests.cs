/*
 * Checks what happens from launch to the main menu under different prefs files and command-line
 * options. Each test starts a fresh game, so one test's saved language or platform cannot carry
 * over into another.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsLoadingThenMainMenuWithVersion()
	{
		using (TestGame game = new TestGame(Path.GetTempFileName()))
		{
			// The 40% progress line must come after the loading scene starts, and the main menu
			// must come after the 80% line.
			int loading = game.Lines.IndexOf("scene loading");
			Assert.True(loading >= 0);
			Assert.True(game.Lines.IndexOf("text valueText: 40%") > loading);
			Assert.True(game.Lines.IndexOf("scene mainmenu") > game.Lines.IndexOf("text valueText: 80%"));
			game.Saw("text versionText: v. 0.9.19 beta");
			Assert.False((bool)game.Static("StaticData", "loadingManager").IsLoading());
			Assert.Equal("2x", game.Static("tk2dSystem", "CurrentPlatform"));
		}
	}

	[Fact]
	public void SavedLanguageIsRestoredAtStart()
	{
		string prefs = Path.GetTempFileName();
		// The prefs file is written before start, so the saved language is read at launch.
		File.WriteAllText(prefs, "{\"Last Language\":\"Portuguese (Brazil)\"}");
		using (TestGame game = new TestGame(prefs))
			Assert.Equal("Portuguese (Brazil)", game.Static("I2.Loc.LocalizationManager", "CurrentLanguage"));
	}

	[Fact]
	public void UnknownSavedLanguageKeepsTheCurrentOne()
	{
		string prefs = Path.GetTempFileName();
		// A saved language the game lacks leaves the default, English (United States).
		File.WriteAllText(prefs, "{\"Last Language\":\"Klingon\"}");
		using (TestGame game = new TestGame(prefs))
			Assert.Equal("English (United States)", game.Static("I2.Loc.LocalizationManager", "CurrentLanguage"));
	}

	[Fact]
	public void SmallScreenShowsDeviceNotSupported()
	{
		// A 320x240 screen is too small to play on.
		using (TestGame game = new TestGame(null, "--screen", "320x240"))
			game.Saw("show deviceNotSupported");
	}

	[Fact]
	public void BackKeyQuitsOnAndroidOnly()
	{
		using (TestGame desktop = new TestGame())
		{
			// Escape quits only with the Android platform option; on desktop it is ignored.
			desktop.Run("key Escape");
			Assert.False(desktop.Quit);
		}
		using (TestGame android = new TestGame(null, "--platform", "Android"))
		{
			android.Run("key Escape");
			Assert.True(android.Quit);
		}
	}
}
