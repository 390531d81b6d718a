/*
 * Drives both goalkeepers: it finds them in the scene, lets the local player drag their own keeper
 * across their goal area with the mouse, steers the computer's keeper in single player, and scales
 * or blocks keepers on request. In multiplayer each client spawns its own keeper over Photon, and
 * size changes are run by whichever client owns that keeper, through an RPC when needed.
 * StartGoalkeepers must run before Update moves anything, since it sets goalkeepersReady and
 * starts the search that fills goalKeeper1 and goalKeeper2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoalkeeperManager : Photon.MonoBehaviour
{
	public Camera mainCamera;

	public GameObject selectGoalkeeper;

	public GameObject WaypointGoalkeeper1;
	public GameObject WaypointGoalkeeper2;

	/// <summary>
	/// The keeper this client spawned over the network; it stays null in single player.
	/// </summary>
	GameObject currentGoalkeeper;

	public GameObject goalKeeper1;
	public GameObject goalKeeper2;

	public bool isGoalKeeper1Blocked = false;
	public bool isGoalKeeper2Blocked = false;

	/// <summary>
	/// Vector3.zero means "no target yet" for both targets, and Update skips movement while a
	/// target is zero.
	/// </summary>
	Vector3 goalKeeperNextPos = Vector3.zero;
	Vector3 goalKeeperAINextPos = Vector3.zero;

	bool goalkeepersReady = false;

	void Start()
	{
		StaticData.goalkeeperManager = this;
	}

	/// <summary>
	/// Ignores targets within 0.6 units of the control manager's position, so the previous target
	/// is kept instead.
	/// </summary>
	public void MoveAIGoalkeeper(Vector3 goalKeeperAINextPos)
	{
		if (Vector3.Distance(goalKeeperAINextPos, StaticData.controlManager.transform.position) > 0.6f)
			this.goalKeeperAINextPos = goalKeeperAINextPos;
	}

	/// <summary>
	/// In multiplayer the scale is applied by the keeper's owner: locally if this client owns it,
	/// otherwise by an RPC to the other clients.
	/// </summary>
	void SetGoalkeeperSize(GoalDetect.Player player, float size)
	{
		if (player == GoalDetect.Player.Player1)
		{
			if (Application.loadedLevelName == "multiplayer")
			{
				if (goalKeeper1.GetPhotonView().isMine)
					Goalkeeper1Size(size);
				else
					photonView.RPC("Goalkeeper1Size", PhotonTargets.Others, size);

			}
			else
				Goalkeeper1Size(size);
		}
		else
		{
			if (Application.loadedLevelName == "multiplayer")
			{
				if (goalKeeper2.GetPhotonView().isMine)
					Goalkeeper2Size(size);
				else
					photonView.RPC("Goalkeeper2Size", PhotonTargets.Others, size);
			}
			else
				Goalkeeper2Size(size);
		}
	}

	public void IncreaseGoalkeeper(GoalDetect.Player player)
	{
		SetGoalkeeperSize(player, 1.25f);
	}

	public void ReduceGoalkeeper(GoalDetect.Player player)
	{
		SetGoalkeeperSize(player, 0.75f);
	}

	public void NormalizeGoalkeeper(GoalDetect.Player player)
	{
		SetGoalkeeperSize(player, 1f);
	}

	/// <summary>
	/// Tweens the x and y scale to size over 1.5 s with an elastic ease, leaving z unchanged. The
	/// sizes used are 1.25, 0.75 and 1.
	/// </summary>
	[RPC]
	void Goalkeeper1Size(float size)
	{
		iTween.ScaleTo(goalKeeper1, iTween.Hash("x", size, "y", size, "time", 1.5f, "easeType", iTween.EaseType.easeInOutElastic));
	}
	
	[RPC]
	void Goalkeeper2Size(float size)
	{
		iTween.ScaleTo(goalKeeper2, iTween.Hash("x", size, "y", size, "time", 1.5f, "easeType", iTween.EaseType.easeInOutElastic));
	}

	public void StartGoalkeepers()
	{
		// criando o goleiro do jogador caso seja multiplayer

		if (Application.loadedLevelName == "multiplayer")
		{
			if (StaticData.controlManager.player == GoalDetect.Player.Player1)
				currentGoalkeeper = PhotonNetwork.Instantiate("goleiro1", 
    			                                              WaypointGoalkeeper1.transform.position, 
				                                              WaypointGoalkeeper1.transform.rotation, 0);
			else if (StaticData.controlManager.player == GoalDetect.Player.Player2)
				currentGoalkeeper = PhotonNetwork.Instantiate("goleiro2", 
				                                              WaypointGoalkeeper2.transform.position, 
				                                              WaypointGoalkeeper2.transform.rotation, 0);
		}

		StartCoroutine(LookForGoalKeepers());
		goalkeepersReady = true;
	}

	/// <summary>
	/// Restarts itself every 0.1 s until both tagged keepers are found.
	/// </summary>
	IEnumerator LookForGoalKeepers()
	{
		bool tryAgain = false;

		goalKeeper1 = GameObject.FindGameObjectWithTag("Goalkeeper1");
		goalKeeper2 = GameObject.FindGameObjectWithTag("Goalkeeper2");
		// procurando os goleiros em tenpo de execucao, pois nem todos os clientes os podem instanciar no momento em que a partida comeca

		if (goalKeeper1 == null || goalKeeper2 == null)
			tryAgain = true;
		
		yield return new WaitForSeconds(0.1f);

		if (tryAgain)
			StartCoroutine(LookForGoalKeepers());
	}

	/// <summary>
	/// In multiplayer only this client's own keeper is moved back; in single player both are.
	/// </summary>
	public void ResetGoalKeeperPositions()
	{
		if (Application.loadedLevelName == "multiplayer")
		{
			if (StaticData.controlManager.player == GoalDetect.Player.Player1)
			{
				if (currentGoalkeeper != null)
                	currentGoalkeeper.transform.position = WaypointGoalkeeper1.transform.position;
			}
			else if (StaticData.controlManager.player == GoalDetect.Player.Player2)
			{
				if (currentGoalkeeper != null)
                    currentGoalkeeper.transform.position = WaypointGoalkeeper2.transform.position;
			}

		}
		else
		{
			goalKeeper1.transform.position = WaypointGoalkeeper1.transform.position;
			goalKeeper2.transform.position = WaypointGoalkeeper2.transform.position;
		}
	}

	/// <summary>
	/// Any value other than 1 addresses keeper 2.
	/// </summary>
	[RPC]
	public void BlockGoalKeeper(int player)
	{
		if (player == 1)
			isGoalKeeper1Blocked = true;
		else
			isGoalKeeper2Blocked = true;
	}

	[RPC]
	public void UnBlockGoalKeeper(int player)
	{
		if (player == 1)
			isGoalKeeper1Blocked = false;
		else
			isGoalKeeper2Blocked = false;
	}

	void Update()
	{
		// The single-player AI keeper glides toward its target on x and z and keeps its height.
		// The rate grows with aiLevel: at aiLevel 1 and 60 fps it covers 3/60 = 5% of the
		// remaining gap per frame.
		if (Application.loadedLevelName == "singleplayer" && !StaticData.isGoal && goalkeepersReady && !isGoalKeeper2Blocked && goalKeeperAINextPos != Vector3.zero)
			goalKeeper2.transform.position = Vector3.Lerp(goalKeeper2.transform.position, 
			                                              new Vector3(goalKeeperAINextPos.x, goalKeeper2.transform.position.y, goalKeeperAINextPos.z), 
			                                              Time.deltaTime * (2f + StaticData.aiLevel));


		if (Input.GetMouseButtonDown(0))
		{
			// Casts five rays up to 5 units, at the cursor and 10 pixels to each side, so a near
			// miss still selects. Only the local player's own unblocked keeper can be picked.
			List<Ray> rays = new List<Ray>();

			Ray ray1 = mainCamera.ScreenPointToRay(Input.mousePosition);
			Ray ray2 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x + 10, Input.mousePosition.y));
			Ray ray3 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x - 10, Input.mousePosition.y));
			Ray ray4 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y + 10));
			Ray ray5 = mainCamera.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y - 10));

			rays.Add(ray1);
			rays.Add(ray2);
			rays.Add(ray3);
			rays.Add(ray4);
			rays.Add(ray5);

			RaycastHit hit = new RaycastHit();

			Debug.DrawRay(ray1.origin, ray1.direction, Color.blue);
			Debug.DrawRay(ray2.origin, ray2.direction, Color.blue);
			Debug.DrawRay(ray3.origin, ray3.direction, Color.blue);
			Debug.DrawRay(ray4.origin, ray4.direction, Color.blue);
			Debug.DrawRay(ray5.origin, ray5.direction, Color.blue);

			for (int i = 0; i < rays.Count; i++)
			{
				if (Physics.Raycast(rays[i], out hit, 5))
				{
					if (hit.collider.gameObject.tag == "Goalkeeper1" && StaticData.controlManager.player == GoalDetect.Player.Player1 && !isGoalKeeper1Blocked)
					{
						selectGoalkeeper = hit.collider.gameObject;
						// Layer 2 is Unity's Ignore Raycast layer, so the drag ray below passes
						// through the held keeper to the goal area beneath it.
						selectGoalkeeper.layer = 2;
						break;
					}
					else if (hit.collider.gameObject.tag == "Goalkeeper2" && StaticData.controlManager.player == GoalDetect.Player.Player2 &&  !isGoalKeeper2Blocked)
					{
						selectGoalkeeper = hit.collider.gameObject;
						selectGoalkeeper.layer = 2;
						break;
					}
				}
			}
		}

		if (Input.GetMouseButtonUp(0) && selectGoalkeeper != null)
		{
			// Releasing the button restores layer 8 and drops the selection.
			selectGoalkeeper.layer = 8;
			selectGoalkeeper = null;
		}

		// A keeper that becomes blocked while held is released at once.
		if (selectGoalkeeper != null)
		{
			if (selectGoalkeeper.tag == "Goalkeeper1" && isGoalKeeper1Blocked)
			{
				selectGoalkeeper.layer = 8;
				selectGoalkeeper = null;
			}
			else if (selectGoalkeeper.tag == "Goalkeeper2" && isGoalKeeper2Blocked)
			{
				selectGoalkeeper.layer = 8;
				selectGoalkeeper = null;
			}
		}


		if (selectGoalkeeper != null)
		{
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			// The target follows the cursor only while the ray lands on the player's own goal
			// area, keeping the keeper's height; anywhere else, the last target stays.
			if (Physics.Raycast(ray, out hit, 5))
			{
				if (hit.collider.gameObject.tag == "GoalArea1" && StaticData.controlManager.player == GoalDetect.Player.Player1 && !isGoalKeeper1Blocked)
				{
					goalKeeperNextPos = new Vector3(hit.point.x, selectGoalkeeper.transform.position.y, hit.point.z);
				}
				else if (hit.collider.gameObject.tag == "GoalArea2" && StaticData.controlManager.player == GoalDetect.Player.Player2 && !isGoalKeeper2Blocked)
				{
					goalKeeperNextPos = new Vector3(hit.point.x, selectGoalkeeper.transform.position.y, hit.point.z);
				}
			}
		}

		// Moves through the rigidbody, covering deltaTime*5 of the remaining gap each frame, about
		// 8% at 60 fps.
		if (selectGoalkeeper && goalKeeperNextPos != Vector3.zero && goalKeeperNextPos != selectGoalkeeper.transform.position)
		{
			selectGoalkeeper.rigidbody.MovePosition(Vector3.Lerp(selectGoalkeeper.transform.position, goalKeeperNextPos, Time.deltaTime * 5f));
		}

	}
}
