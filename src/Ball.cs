/*
 * Reacts when the ball is hit: it adds a push when a goalkeeper or the current kicker hits it,
 * plays a collision sound scaled by impact speed, and records which player's buttons touched it
 * last. In the "multiplayer" scene the sound is sent by RPC to all clients; in other scenes it
 * plays locally.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public GoalDetect.Player lastTouchPlayer;

	void Start ()
	{
		OnEnable ();
	}

	void OnEnable ()
	{
		GameObject topBlocker = GameObject.FindGameObjectWithTag ("TopBlocker");
		Physics.IgnoreCollision (gameObject.collider, topBlocker.collider); 
	}

	/// <summary>
	/// Only a ball spawned by another client is handed to the control manager.
	/// </summary>
	void OnPhotonInstantiate (PhotonMessageInfo info)
	{
		if (info.sender != PhotonNetwork.player) {
			StaticData.controlManager.OnPhotonInstantiateBall (gameObject);
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.collider.gameObject.tag == "Goalkeeper1" || collision.collider.gameObject.tag == "Goalkeeper2") {
			// The push points from the keeper to the ball, is scaled by impact speed and is
			// clamped to length 0.02.
			Vector3 force = gameObject.transform.position - collision.collider.gameObject.transform.position;
			force *= collision.relativeVelocity.magnitude * StaticData.goalkeeperForce;
			force = Vector3.ClampMagnitude (force, 0.02f);
			gameObject.rigidbody.AddForce (force);
		}
		
		if (collision.collider.gameObject == StaticData.playerWhoKicked) {
			StaticData.touchedBallAfterReset = true;
			Vector3 force = gameObject.transform.position - collision.collider.gameObject.transform.position;
			force *= collision.relativeVelocity.magnitude * StaticData.kickForce;
			gameObject.rigidbody.AddForce (force);
		}

		// The squared speed is capped at 4 and then divided by 4, giving 0 to 1: speed 1 gives
		// 0.25, speed 3 gives 1.
		float volume = collision.relativeVelocity.sqrMagnitude;
		if (volume > 4f) {
			volume = 4;
		}
		volume /= 4;
		if (collision.collider.gameObject.tag == "ButtonPlayer1" || collision.collider.gameObject.tag == "ColliderFix1") {
			lastTouchPlayer = GoalDetect.Player.Player1;
			if (Application.loadedLevelName == "multiplayer") {
				StaticData.audioManager.photonView.RPC ("PlayBallTouch", PhotonTargets.All, volume);
			} else {
				StaticData.audioManager.PlayBallTouch (volume);
			}
		} else if (collision.collider.gameObject.tag == "ButtonPlayer2" || collision.collider.gameObject.tag == "ColliderFix2") {
			lastTouchPlayer = GoalDetect.Player.Player2;
			if (Application.loadedLevelName == "multiplayer") {
				StaticData.audioManager.photonView.RPC ("PlayBallTouch", PhotonTargets.All, volume);
			} else {
				StaticData.audioManager.PlayBallTouch (volume);
			}
		}
	}
}
