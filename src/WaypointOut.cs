using UnityEngine;

/// <summary>
/// Marks a waypoint with a side, an x adjustment and a player.
/// </summary>
public class WaypointOut : MonoBehaviour {

	public enum WaypointSide {Top, Bottom, Left, Right};
	public WaypointSide side;
	public float XAdjust;
	public GoalDetect.Player player;
}
