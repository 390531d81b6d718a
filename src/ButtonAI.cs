/*
 * Each call to process chooses one AI kick: the striking button, the goal point to aim at, the
 * kick direction and the kick power, read back through the getters afterwards. Each step has a
 * level-dependent chance of taking the better choice instead of a weaker or random one. The steps
 * must run in order, because direction and power use the chosen striker and goal, and power reads
 * the isKick flag set while measuring distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonAI {
	private float level;
	private float maxKickPower;
	private Vector3 fieldSize;
	
	private bool isKick;
	private float kickPower, minKickPower, minDistKick, minDistStriker;
	private Vector3 bestGoal, kickDirection;
	private GameObject bestStriker;

	public ButtonAI(int level, float maxKickPower, Vector3 fieldSize) {
		this.level = level;
		this.maxKickPower = maxKickPower;
		minKickPower = maxKickPower * 0.3f;
		this.fieldSize = fieldSize;
		// Thresholds are fractions of the field size's length: a goal within 45% counts as in
		// shooting range, and a button within 30% of the ball counts as a striker.
		minDistKick = fieldSize.magnitude * 0.45f;
		minDistStriker = fieldSize.magnitude * 0.3f;
	}
	
	private void reset() {
		isKick = false;
		kickPower = 0;
		bestGoal = Vector3.zero;
		kickDirection = Vector3.zero;
		bestStriker = null;
	}

	public void process(List<GameObject> buttons, Vector3 ballPos, List<Vector3> goals, Vector3 goalKeeperPos) {
		reset();
		
		calculateBestStriker(buttons, ballPos, goalKeeperPos);
		calculateBestGoal(ballPos, goals, goalKeeperPos);
		
		calculateKickDirection(ballPos, goalKeeperPos);
		calculateKickPower(ballPos, goalKeeperPos);
	}

	/// <summary>
	/// Level 1 gives 0.3 to 0.4 and level 3 gives 0.9 to 1.0, so higher levels take the better
	/// branch more often.
	/// </summary>
	private float calculateRate() {
		return (0.3f * level) + (Random.value / 10.0f);
	}

	/// <summary>
	/// In the better branch it picks the button nearest the ball among those within striker range
	/// and not strictly on the keeper's side of the ball, or among all buttons if none qualify. In
	/// the other branch it picks the button nearest the goalkeeper.
	/// </summary>
	private void calculateBestStriker(List<GameObject> buttons, Vector3 ballPos, Vector3 goalKeeperPos) {
		if (Random.value < calculateRate()) {
			List<GameObject> strikers = findStrikers(buttons, ballPos, goalKeeperPos);
			if (strikers.Count == 0) {
				strikers = buttons;
			}
			bestStriker = AIUtils.findClosestObject(strikers, ballPos);
		} else {
			bestStriker = AIUtils.findClosestObject(buttons, goalKeeperPos);
		}
	}

	private List<GameObject> findStrikers(List<GameObject> buttons, Vector3 ballPos, Vector3 goalKeeperPos) {
		List<GameObject> validStrikers = new List<GameObject>(buttons.Count);
		foreach (GameObject button in buttons) {
			if (!AIUtils.isSameSide(ballPos.z, button.transform.position.z, goalKeeperPos.z)
					&& Vector3.Distance(ballPos, button.transform.position) <= minDistStriker) {
				validStrikers.Add(button);
			}
		}
		return validStrikers;
	}

	private void calculateBestGoal(Vector3 ballPos, List<Vector3> goals, Vector3 goalKeeperPos) {
		if (Random.value < calculateRate()) {
			List<Vector3> goalPosts = findFarthestGoals(goals, goalKeeperPos);
			bestGoal = AIUtils.findClosest(goalPosts, ballPos);
		} else {
			if (Random.value < calculateRate()) {
				goals = removeClosestGoalToGoalKeeper(goals, goalKeeperPos);
			}
			bestGoal = getRandomGoal(goals);
		}
	}

	/// <summary>
	/// Works on a copy so the caller's list is untouched, and never removes the only goal.
	/// </summary>
	private List<Vector3> removeClosestGoalToGoalKeeper(List<Vector3> goals, Vector3 goalKeeperPos) {
		List<Vector3> validGoals = goals;
		if (goals.Count > 1) {
			validGoals = new List<Vector3>(goals);
			validGoals.Remove(AIUtils.findClosest(validGoals, goalKeeperPos));
		}
		return validGoals;
	}

	private Vector3 getRandomGoal(List<Vector3> goals) {
		// The int Range overload excludes its upper bound, so idx runs from 0 to Count - 1; level
		// 1 also shifts the target's x by up to 0.3.
		int idx = Random.Range(0, goals.Count);
		if (level == 1) {
			Vector3 goal = goals[idx];
			goal.x += Random.Range(-0.3f, 0.3f);
			return goal;
		} else {
			return goals[idx];
		}
	}

	private List<Vector3> findFarthestGoals(List<Vector3> goals, Vector3 goalKeeperPos) {
		List<Vector3> goalPosts = new List<Vector3> (2);
		float distance = AIUtils.findGreaterDistance(goals, goalKeeperPos);
		foreach (Vector3 goal in goals) {
			if (Vector3.Distance (goal, goalKeeperPos) == distance) {
				goalPosts.Add (goal);
			}
		}
		return goalPosts;
	}

	private void calculateKickDirection(Vector3 ballPos, Vector3 goalKeeperPos) {
		// The aim point sits just behind the ball on the goal-to-ball line: 0.055 back normally,
		// and up to 0.3 when striker and keeper share a side. With the ball at the origin, the
		// goal at z 10, the striker at z -1 and max 0.055, the point is z -0.055 and the kick runs
		// along +z.
		float max = 0.055f;
		if (AIUtils.isSameSide(ballPos.z, bestStriker.transform.position.z, goalKeeperPos.z)) {
			max = 0.3f;
			if (Random.value > calculateRate()) {
				max *= Random.value;
			}
		}
		Vector3 direction = bestGoal - ballPos;
		Vector3 point = ballPos - (direction.normalized * max);
		Vector3 directionToKick = point - bestStriker.transform.position;
		kickDirection = directionToKick.normalized * fieldSize.magnitude;
		kickDirection.y = 0;
	}

	private void calculateKickPower(Vector3 ballPos, Vector3 goalKeeperPos) {
		float minPower = minKickPower;
		float totalDistance = calculateTotalDistance(ballPos, goalKeeperPos);
		// Power grows with distance relative to field size and is floored at 30% of max, or 45%
		// for a shot. For example, maxKickPower 10, field length 20 and distance 4 give 2, which
		// is raised to 3.
		kickPower = (totalDistance / fieldSize.magnitude) * maxKickPower;
		if(isKick) {
			minPower *= 1.5f;
		}
		if (kickPower < minPower) {
			kickPower = minPower;
		}
	}

	private float calculateTotalDistance(Vector3 ballPos, Vector3 goalKeeperPos) {
	 	Vector3 strikerPos = bestStriker.transform.position;
		float distanceBallGoal = Vector3.Distance(ballPos, bestGoal);
		float distanceBallStriker = Vector3.Distance(ballPos, strikerPos);
		if (distanceBallGoal <= minDistKick && !AIUtils.isSameSide(ballPos.z, strikerPos.z, goalKeeperPos.z)) {
			isKick = true;
			return distanceBallGoal + distanceBallStriker;
		}
		return distanceBallStriker;
	}

	public float getKickPower() {
		return kickPower;
	}

	public Vector3 getBestGoal() {
		return bestGoal;
	}

	public Vector3 getKickDirection() {
		return kickDirection;
	}

	public GameObject getBestStriker() {
		return bestStriker;
	}
}
