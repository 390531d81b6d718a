/*
 * Holds a named formation as two lists of waypoint transforms, one per team.
 */
using UnityEngine;
using System.Collections.Generic;

public class Formation : MonoBehaviour
{
	public string formationName = string.Empty;
	public List<Transform> team1Waypoints = new List<Transform>();
	public List<Transform> team2Waypoints = new List<Transform>();
}
