/*
 * Plans the goalkeeper's next target one call at a time and remembers it in nextPosition, so any
 * axis the random checks leave alone keeps its last value; the first call seeds nextPosition from
 * the current position. Inputs are swizzled so that internal x is world z, internal y is world x
 * and internal z is height. The result is swizzled back and keeps the current height.
 */
using UnityEngine;

public class GoalKeeperAI {
	private float level;
	private float centerX;
	private Vector3 fieldCenter;
	private Vector3 nextPosition;

	public GoalKeeperAI(int level, Vector3 fieldCenter) {
		this.level = level;
		this.fieldCenter = new Vector3(fieldCenter.z, fieldCenter.x, fieldCenter.y);
		nextPosition = Vector3.zero;
	}

	public Vector3 GetNextPosition(Vector3 position, Vector3 goalCenter, Vector3 ballPosition, Vector3 maxDistance) {
		Vector3 pos = new Vector3(position.z, position.x, position.y);
		Vector3 gc = new Vector3(goalCenter.z, goalCenter.x, goalCenter.y);
		Vector3 bp = new Vector3(ballPosition.z, ballPosition.x, ballPosition.y);
		Vector3 md = new Vector3(maxDistance.z, maxDistance.x, maxDistance.y);

		if (nextPosition == Vector3.zero) {
			nextPosition = new Vector3(pos.x, pos.y, pos.z);
		}

		calculatePointX(gc);
		float x = getX(pos, gc, bp, md);
		float y = getY(pos, gc, bp, md);
		return new Vector3(y, pos.z, x);
	}

	private float calculateRate() {
		return (0.3f * level) + (Random.value / 10.0f);
	}

	private void calculatePointX(Vector3 goalCenter) {
		centerX = fieldCenter.x;
		// centerX is moved from the field centre, away from this goal, by twice the centre-to-goal
		// distance times the rate; getX and getY test keeper and ball against it.
		float max = 2 * Vector3.Distance(fieldCenter, goalCenter) * calculateRate();
		if (goalCenter.x < fieldCenter.x) {
			centerX += max;
		} else if (goalCenter.x > fieldCenter.x) {
			centerX -= max;
		}
	}

	private float getX(Vector3 position, Vector3 goalCenter, Vector3 ballPosition, Vector3 maxDistance) {
		float x = nextPosition.x;
		if (AIUtils.isSameSide(centerX, position.x, ballPosition.x)) {
			float distance = Vector3.Distance(position, ballPosition);
			float nearToGoal = Vector3.Distance(fieldCenter, goalCenter) * 0.05f;
			if (distance < nearToGoal) {
				x = goalCenter.x - maxDistance.x * calculateRate();
			} else {
				x = goalCenter.x;
			}
		} else if (Random.value < calculateRate()) {
			x = goalCenter.x;
		}
		nextPosition.x = x;
		return x;
	}

	private float getY(Vector3 position, Vector3 goalCenter, Vector3 ballPosition, Vector3 maxDistance) {
		float y = nextPosition.y;
		if (Random.value < calculateRate()) {
			if (AIUtils.isSameSide(centerX, position.x, ballPosition.x)) {
				if (ballPosition.y > goalCenter.y) {
					// Tracks the ball sideways but stays within maxDistance.y of the goal centre:
					// goal 0, limit 1 and ball 2.5 give 1.
					y = Mathf.Min (ballPosition.y, goalCenter.y + maxDistance.y);
				} else {
					y = Mathf.Max (ballPosition.y, goalCenter.y - maxDistance.y);
				}
			} else {
				y = goalCenter.y;
			}
			nextPosition.y = y;
		}
		return y;
	}
}
