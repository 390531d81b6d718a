/*
 * Holds one AI kick decision: a chosen button object, a 2D kick direction and a force percentage.
 * All three are set only by the constructor and read back through getters.
 */
using UnityEngine;

public class AIButtonKick {
	private GameObject buttonChosen;
	private Vector2 directionToKick;
	private float percentOfForce;

	public AIButtonKick(GameObject buttonChosen, Vector2 directionToKick, float percentOfForce) {
		this.buttonChosen = buttonChosen;
		this.directionToKick = directionToKick;
		this.percentOfForce = percentOfForce;
	}

	public GameObject getButtonChosen() {
		return this.buttonChosen;
	}

	public Vector2 getDirectionToKick() {
		return this.directionToKick;
	}

	public float getPercentOfForce() {
		return this.percentOfForce;
	}
}
