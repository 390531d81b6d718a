/*
 * Drives the main menu's panel switching. Each public method, bound to a menu button, activates
 * one panel, hides the others, tells the shared main menu manager which state to show, and sets
 * the single-player and training flags in StaticData that later screens read. Start registers the
 * instance in StaticData and clears the chosen specials when the main menu scene loads. The
 * difficulty methods store an AI level and then reuse SinglePlayer, and the two language methods
 * switch localization and save the resulting language.
 */
using UnityEngine;
using System.Security.Cryptography;
using I2.Loc;

public class StartManager : MonoBehaviour {

	public GameObject startPanel;
	public GameObject creditsPanel;
	public GameObject loginPanel;
	public GameObject roomPanel;
	public GameObject lobbyPanel;
	public GameObject singleplayerPanel;
	public GameObject tutorialPanel;

	void Start()
	{
		// Single-player is the default mode until PlayOnline or Training clears it.
		StaticData.isSinglePlayer = true;
		StaticData.startManager = this;

		if(Application.loadedLevelName == "mainmenu")
		{
			ResetSpecials();
		}
	}

	public void Back()
	{
		// Only quick match, which is single-player and not training, returns straight to the start
		// screen; training and online both go back to the lobby with the single-player panel
		// hidden.
		if(StaticData.isSinglePlayer && !StaticData.isTraining)
		{
			Startmenu();
		}
		else
		{
			lobbyPanel.SetActive(true);
			singleplayerPanel.SetActive(false);
			StaticData.mainMenuManager.SetLobby();
		}
	}

	public void Startmenu()
	{
		startPanel.SetActive(true);
		loginPanel.SetActive(false);
		roomPanel.SetActive(false);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(false);
		singleplayerPanel.SetActive(false);
		StaticData.mainMenuManager.SetStart();
		StaticData.isSinglePlayer = true;
	}

	public void PlayOnline()
	{
		startPanel.SetActive(false);
		loginPanel.SetActive(true);
		roomPanel.SetActive(false);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(false);
		// The version check runs as a coroutine owned by this component rather than by the login
		// manager.
		StartCoroutine(StaticData.loginManager.ValidadeVersion());
		singleplayerPanel.SetActive(false);
		StaticData.mainMenuManager.SetLogin();
		StaticData.isSinglePlayer = false;
	}

	public void SinglePlayer()
	{
		startPanel.SetActive(false);
		loginPanel.SetActive(false);
		roomPanel.SetActive(true);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(false);
		singleplayerPanel.SetActive(false);
		StaticData.mainMenuManager.SetLobby();
		StaticData.roomManager.UpdateSelectedField();
	}

	public void QuickMatch()
	{
		// Empties the ownership tables that StoreManager.ValidadeItems fills, so
		// StoreLock.VerifyLock sees only the built-in free items until they are loaded again.
		StaticData.teams.Clear();
		StaticData.stadiums.Clear();
		StaticData.specials.Clear();
		startPanel.SetActive(false);
		loginPanel.SetActive(false);
		roomPanel.SetActive(false);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(false);
		StaticData.isSinglePlayer = true;
		StaticData.isTraining = false;
		singleplayerPanel.SetActive(true);
	}

	public void Training()
	{
		startPanel.SetActive(false);
		loginPanel.SetActive(false);
		roomPanel.SetActive(false);
		lobbyPanel.SetActive(false);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(false);
		// Training counts as not single-player, so Back returns to the lobby and StoreManager
		// shows prices instead of the not-available message.
		StaticData.isSinglePlayer = false;
		StaticData.isTraining = true;
		singleplayerPanel.SetActive(true);
	}

	public void Easy()
	{
		// The three difficulty buttons write 1, 2 and 3; the declared default in StaticData is 3.
		StaticData.aiLevel = 1;
		SinglePlayer();
	}

	public void Normal()
	{
		StaticData.aiLevel = 2;
		SinglePlayer();
	}

	public void Hard()
	{
		StaticData.aiLevel = 3;
		SinglePlayer();
	}

	public void ResetSpecials()
	{
		// All three chosen special slots go back to 0 each time the main menu scene starts.
		StaticData.special1 = 0;
		StaticData.special2 = 0;
		StaticData.special3 = 0;
	}

	public void Like()
	{
		Application.OpenURL ("https://www.facebook.com/examplegamepage");
	}

	public void Tutorial()
	{
		startPanel.SetActive(false);
		loginPanel.SetActive(false);
		roomPanel.SetActive(false);
		creditsPanel.SetActive(false);
		tutorialPanel.SetActive(true);
		singleplayerPanel.SetActive(false);
		StaticData.mainMenuManager.SetTutorial();
	}

	public void Credits()
	{
		startPanel.SetActive(false);
		loginPanel.SetActive(false);
		roomPanel.SetActive(false);
		creditsPanel.SetActive(true);
		tutorialPanel.SetActive(false);
		singleplayerPanel.SetActive(false);
		StaticData.mainMenuManager.SetCredits();
	}

	public void Website()
	{
		Application.OpenURL ("http://www.game.example");
	}

	public void Email()
	{
		Application.OpenURL ("mailto:contact@game.example");
	}

	public void Callalor()
	{
		Application.OpenURL ("http://www.portfolio.example");
	}

	public void Br()
	{
		if(LocalizationManager.HasLanguage("Portuguese (Brazil)"))
		{
			LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
		}
		// Saves whatever language is current, so if the requested language is missing the previous
		// one is stored unchanged.
		PlayerPrefs.SetString("Last Language", LocalizationManager.CurrentLanguage);
	}

	public void Us()
	{
		if(LocalizationManager.HasLanguage("English (United States)"))
		{
			LocalizationManager.CurrentLanguage = "English (United States)";
		}
		PlayerPrefs.SetString("Last Language", LocalizationManager.CurrentLanguage);
	}
}
