/*
 * Goal trigger for one side: when the ball enters, it cuts the ball's linear and angular speed to
 * 5% and reports a goal for this trigger's player. In multiplayer only the turn owner's client
 * reports it.
 */
using UnityEngine;

public class GoalDetect : MonoBehaviour {

	public enum Player{
		None,
		Player1,
		Player2
	}

	public Player player;

	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Ball")
		{
			collider.gameObject.rigidbody.velocity = collider.gameObject.rigidbody.velocity* 0.05f;
			collider.gameObject.rigidbody.angularVelocity = collider.gameObject.rigidbody.angularVelocity * 0.05f;

			if(Application.loadedLevelName == "multiplayer")
			{
				if(StaticData.controlManager.turnOwner == StaticData.controlManager.player)
					StaticData.controlManager.Goal(player);
			}
			else
				StaticData.controlManager.Goal(player);
		}
	}
}
