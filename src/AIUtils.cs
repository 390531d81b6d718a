/*
 * Distance and side tests over points and GameObjects, used by the button and goalkeeper AI. The
 * nearest and farthest searches scan the whole list and keep the first element that reaches a
 * strictly new best. On an empty list they return their starting default.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIUtils {
	public static float findGreaterDistance(List<Vector3> list, Vector3 to) {
		float greaterDistance = float.MinValue;
		foreach (Vector3 point in list) {
			float d = Vector3.Distance(point, to);
			if (d > greaterDistance) {
				greaterDistance = d;
			}
		}
		return greaterDistance;
	}

	/// <summary>
	/// Returns Vector3.zero for an empty list; on equal distances the earlier point wins.
	/// </summary>
	public static Vector3 findClosest(List<Vector3> list, Vector3 to) {
		Vector3 closest = Vector3.zero;
		float closestDistance = float.MaxValue;
		foreach (Vector3 point in list) {
			float distance = Vector3.Distance(point, to);
			if (distance < closestDistance) {
				closestDistance = distance;
				closest = point;
			}
		}
		return closest;
	}

	public static GameObject findClosestObject(List<GameObject> list, Vector3 to) {
		GameObject closest = null;
		float closestDistance = float.MaxValue;
		foreach (GameObject go in list) {
			float distance = Vector3.Distance(go.transform.position, to);
			if (distance < closestDistance) {
				closestDistance = distance;
				closest = go;
			}
		}
		return closest;
	}

	/// <summary>
	/// True only when a and b lie strictly on the same side of pos: with pos 0, a -1 and b -2 give
	/// true, a -1 and b 1 give false, and either one equal to pos gives false.
	/// </summary>
	public static bool isSameSide(float pos, float a, float b) {
		return (a < pos && b < pos) || (a > pos && b > pos);
	}
	
	public static bool isSameSide2(Vector3 ball, Vector3 button, Vector3 goalKeeper) {
		float AB = Vector3.Distance(ball, button);
		float BC = Vector3.Distance(button, goalKeeper);
		float AC = Vector3.Distance(ball, goalKeeper);

		if (Mathf.Pow(BC, 2) == Mathf.Pow(AB, 2) + Mathf.Pow(AC, 2)) {
			return true;
		}
		return false;
	}
}
