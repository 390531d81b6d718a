/*
 * Keeps the player's chosen formation and supplies the waypoint lists used to place each side's
 * pieces. Start restores the saved formation index from PlayerPrefs, shows every formation and the
 * four button transforms, and in the singleplayer scene creates default users before calling
 * ResetPositions. ChangeFormation saves the choice and updates the HUD and the user. In the
 * multiplayer scene it also sends the index to the other clients, which store it as their enemy's
 * formation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticalManager : Photon.MonoBehaviour
{
	public int currentFormation;

	public List<Formation> formations = new List<Formation>();

	public Transform team1Button1;
	public Transform team1Button2;
	public Transform team2Button1;
	public Transform team2Button2;

	private void Start()
	{
		StaticData.tacticalManager = this;
		currentFormation = PlayerPrefs.GetInt("Formation", 0);

		foreach(Formation f in formations)
		{
			f.gameObject.SetActive(true);
		}

		team1Button1.gameObject.SetActive(true);
		team1Button2.gameObject.SetActive(true);
		team2Button1.gameObject.SetActive(true);
		team2Button2.gameObject.SetActive(true);

		if(Application.loadedLevelName == "singleplayer")
		{
			if(StaticData.user == null)
			{
				StaticData.user = new User(0, "Player", 0, 0);
				// The formation getters index formations by these values, so default users need a
				// valid index.
				StaticData.user.formation = currentFormation;
			}
			if(StaticData.enemy == null)
			{
				StaticData.enemy = new User(0, "Computer", 0, 0);
				StaticData.enemy.formation = 0;
			}
			StaticData.controlManager.ResetPositions();
		}
	}

	public void UpdateFormation()
	{
		ChangeFormation(currentFormation);
	}

	/// <summary>
	/// Picks team1 or team2 waypoints from the formation at the user's index, depending on which
	/// side the player is. On the player's own turn it returns a copy whose first two entries are
	/// replaced by that side's button transforms, leaving the shared formation list unchanged.
	/// </summary>
	public List<Transform> GetMyFormation()
	{
		if(StaticData.controlManager.player == GoalDetect.Player.Player1)
		{
			if(StaticData.controlManager.turnOwner == StaticData.controlManager.player)
			{
				List<Transform> myList = new List<Transform>(formations[StaticData.user.getFormation()].team1Waypoints);
				myList[0] = team1Button1;
				myList[1] = team1Button2;
				return myList;
			}
			else
			{
				// Off-turn, the formation's own list is returned rather than a copy, so callers
				// must not modify it.
				return formations[StaticData.user.getFormation()].team1Waypoints;
			}
		}
		else
		{
			if(StaticData.controlManager.turnOwner == StaticData.controlManager.player)
			{
				List<Transform> myList = new List<Transform>(formations[StaticData.user.getFormation()].team2Waypoints);
				myList[0] = team2Button1;
				myList[1] = team2Button2;
				return myList;
			}
			else
			{
				return formations[StaticData.user.getFormation()].team2Waypoints;
			}
		}
	}

	public List<Transform> GetEnemyFormation()
	{
		// Mirrors GetMyFormation for the opponent's side and formation index.
		if(StaticData.controlManager.enemy == GoalDetect.Player.Player1)
		{
			if(StaticData.controlManager.turnOwner == StaticData.controlManager.enemy)
			{
				List<Transform> enemyList = new List<Transform>(formations[StaticData.enemy.getFormation()].team1Waypoints);
				enemyList[0] = team1Button1;
				enemyList[1] = team1Button2;
				return enemyList;
			}
			else
			{
				return formations[StaticData.enemy.getFormation()].team1Waypoints;
			}
		}
		else
		{
			if(StaticData.controlManager.turnOwner == StaticData.controlManager.enemy)
			{
				List<Transform> enemyList = new List<Transform>(formations[StaticData.enemy.getFormation()].team2Waypoints);
				enemyList[0] = team2Button1;
				enemyList[1] = team2Button2;
				return enemyList;
			}
			else
			{
				return formations[StaticData.enemy.getFormation()].team2Waypoints;
			}
		}
	}

	private void ChangeFormation(int formationNumber)
	{
		currentFormation = formationNumber;
		// Saved so that Start restores the same index next time.
		PlayerPrefs.SetInt("Formation", currentFormation);
		StaticData.hudManager.ChangeFormation(formations[currentFormation].formationName);
		StaticData.user.formation = currentFormation;

		if(Application.loadedLevelName == "multiplayer")
		{
			// The other clients receive the index through ReceiveFormationEnemy.
			photonView.RPC("ReceiveFormationEnemy", PhotonTargets.Others, formationNumber);
		}
	}

	[RPC]
	private void ReceiveFormationEnemy(int newFormation)
	{
		StaticData.enemy.formation = newFormation;
	}

	private void Formation0()
	{
		// Both indexes must exist in formations, or ChangeFormation fails when it reads
		// formationName.
		ChangeFormation(0);
	}

	private void Formation1()
	{
		ChangeFormation(1);
	}
}
