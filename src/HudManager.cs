/*
 * Owns the match HUD: score, names, turns, ball-touch counts, a timed message, the goal banner,
 * the end-of-match result, and the settings and formation panels. Other scripts reach it through
 * StaticData.hudManager, set in Start, and push values in through the setters. Only the ball-touch
 * labels are rebuilt by Update, every frame, from counters raised by addToqueTime1 and
 * addToqueTime2.
 */
using UnityEngine;
using System.Collections;

public class HudManager : MonoBehaviour
{
	public tk2dTextMesh player1Goals;
	public tk2dTextMesh player2Goals;

	public tk2dTextMesh player1Name;
	public tk2dTextMesh player2Name;

	public tk2dTextMesh player1Turns;
	public tk2dTextMesh player2Turns;

	public tk2dTextMesh player1BallTouches;
	public tk2dTextMesh player2BallTouches;
	int touchesTeam1;
	int touchesTeam2;

	public tk2dSprite goalSprite;
	public tk2dTextMesh message;
	public tk2dTextMesh turns;
	public tk2dTextMesh formationText;

	public GameObject settings;
	public GameObject formation;

	public tk2dSprite winner;
	public tk2dSprite loser;
	public tk2dSprite draw;

	IEnumerator cleanMessage;

	public void addToqueTime1()
	{
		touchesTeam1++;
	}
	public void addToqueTime2()
	{
		touchesTeam2++;
	}
	
	public GameObject settingsButton;
	
	void Start () {

		StaticData.hudManager = this;
		
		SetTurns(0);
		
		// In multiplayer the master client is shown as Player1 and the first other Photon player
		// as the opponent; single player shows localized Player and Computer names.
		if (Application.loadedLevelName == "multiplayer")
		{
			if (PhotonNetwork.player.isMasterClient)
			{
				SetPlayerName(GoalDetect.Player.Player1, StaticData.user.getUser());
				SetPlayerName(GoalDetect.Player.Player2, PhotonNetwork.otherPlayers[0].name);
			}
			else
			{
				SetPlayerName(GoalDetect.Player.Player2, StaticData.user.getUser());
				SetPlayerName(GoalDetect.Player.Player1, PhotonNetwork.otherPlayers[0].name);
			}
		}
		else
		{
			SetPlayerName(GoalDetect.Player.Player1, I2.Loc.ScriptLocalization.Get("Player"));
			SetPlayerName(GoalDetect.Player.Player2, I2.Loc.ScriptLocalization.Get("Computer"));
		}
	}

	/// <summary>
	/// Stopping the pending clear first gives each new message its own full 10 seconds, so an
	/// earlier timer does not wipe it.
	/// </summary>
	public void SetMessage(string message)
	{
		if (cleanMessage != null)
			StopCoroutine(cleanMessage);
		this.message.text = message;
		this.message.Commit();

		cleanMessage = CleanMessage();
		StartCoroutine(cleanMessage);
	}

	IEnumerator CleanMessage()
	{
		yield return new WaitForSeconds(10);
		message.text = string.Empty;
		message.Commit();
	}

	public void EnableSettingsButton()
	{
		settingsButton.SetActive(true);
	}
	
	public void DisableSettingsButton()
	{
		settingsButton.SetActive(false);
	}
	
	/// <summary>
	/// Negative counts are shown as 0.
	/// </summary>
	public void SetPlayerTurns(GoalDetect.Player player, int turns)
	{
		if (turns < 0)
			turns = 0;

		if (player == GoalDetect.Player.Player1)
		{
			player1Turns.text = turns.ToString();
		}
		else
		{
			player2Turns.text = turns.ToString();
		}
	}
	
	void SetPlayerName(GoalDetect.Player player, string name)
	{
		if (player == GoalDetect.Player.Player1)
		{
			player1Name.text = name;
		}
		else
		{
			player2Name.text = name;
		}
	}
	
	public void SetPlayerGoals(GoalDetect.Player player, int goals)
	{
		if (player == GoalDetect.Player.Player1)
		{
			player1Goals.text = goals.ToString();
		}
		else
		{
			player2Goals.text = goals.ToString();
		}
	}
	
	public void SetTurns(int quant)
	{
		turns.text = I2.Loc.ScriptLocalization.Get("Turns Left") + ": " + quant;
	}
	
	public void ShowGoal()
	{
		goalSprite.gameObject.SetActive(true);
	}
	
	public void HideGoal()
	{
		goalSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Toggles the settings panel, then asks the audio manager to refresh its buttons.
	/// </summary>
	public void Settings()
	{
		if (settings.activeInHierarchy)
			settings.SetActive(false);
		else
			settings.SetActive(true);

		StaticData.audioManager.VerifyButtons();
	}

	public void Formation()
	{
		formation.SetActive(true);
	}

	public void CloseFormation()
	{
		formation.SetActive(false);
	}
	
	/// <summary>
	/// In multiplayer, leaves the Photon room and loads the menu through Photon; otherwise uses the
	/// shared loading screen.
	/// </summary>
	public void Surrender()
	{
		if (Application.loadedLevelName == "multiplayer")
		{
			PhotonNetwork.LeaveRoom();
			PhotonNetwork.LoadLevel("mainmenu");
		}
		else
			StaticData.loadingManager.LoadLevel("mainmenu");
	}
	
	public void ChangeFormation(string newFormation)
	{
		formationText.text = I2.Loc.ScriptLocalization.Get("Formation") + ": " + newFormation;
		formationText.Commit();
	}

	/// <summary>
	/// The labels are rebuilt and committed every frame, so counter changes show without a separate
	/// call.
	/// </summary>
	void Update()
	{
		player1BallTouches.text = I2.Loc.ScriptLocalization.Get("Ball touches 1") + ": " + touchesTeam1;
		player2BallTouches.text = I2.Loc.ScriptLocalization.Get("Ball touches 2") + ": " + touchesTeam2;

		player1BallTouches.Commit();
		player2BallTouches.Commit();
	}
	
	/// <summary>
	/// Only the master client records the score as an analytics design event, such as "Match:2-1".
	/// The result compares the winner with the local player: None is a draw, a match is a win, and
	/// anything else is a loss. The goal banner is hidden in each case.
	/// </summary>
	public void GameFinish(GoalDetect.Player winner)
	{
		if (PhotonNetwork.isMasterClient)
		{
			GA.API.Design.NewEvent("Match:" + player1Goals.text + "-" + player2Goals.text);
		}

		if (winner == GoalDetect.Player.None)
		{
			StaticData.audioManager.PlayDraw();
			draw.gameObject.SetActive(true);
			HideGoal();
		}
		else if (winner == StaticData.controlManager.player)
		{
			StaticData.audioManager.PlayWin();
			this.winner.gameObject.SetActive(true);
			HideGoal();
		}
		else
		{
			StaticData.audioManager.PlayLose();
			loser.gameObject.SetActive(true);
			HideGoal();
		}

	}

	void Mute()
	{
		StaticData.audioManager.Mute();
	}

	void UnMute()
	{
		StaticData.audioManager.UnMute();
	}
}
