// Stand-in for EasyTouch: an EasyTouch object in the scene reads the host's two fingers each
// frame and raises the two-finger events (start, pinch in and out, swipe, end, cancel).
using System;
using UnityEngine;

public class Gesture
{
	public float deltaPinch;
	public Vector2 deltaPosition;
	public Vector2 position;
	public GameObject pickObject;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchHandler(Gesture gesture);

	public static event TouchHandler On_TouchStart2Fingers;
	public static event TouchHandler On_PinchIn;
	public static event TouchHandler On_PinchOut;
	public static event TouchHandler On_PinchEnd;
	public static event TouchHandler On_SwipeStart2Fingers;
	public static event TouchHandler On_Swipe2Fingers;
	public static event TouchHandler On_SwipeEnd2Fingers;
	public static event TouchHandler On_Cancel2Fingers;

	/// <summary>The two fingers on the screen, set by the host; null when they are lifted.</summary>
	public static Vector2[] Fingers;
	Vector2[] last;

	void Update()
	{
		Vector2[] now = Fingers;
		if (now != null && last == null)
		{
			On_TouchStart2Fingers?.Invoke(Make(now, 0, Vector2.zero));
			On_SwipeStart2Fingers?.Invoke(Make(now, 0, Vector2.zero));
		}
		else if (now != null)
		{
			float pinch = (now[0] - now[1]).magnitude - (last[0] - last[1]).magnitude;
			Vector2 move = Middle(now) - Middle(last);
			if (pinch < 0)
				On_PinchIn?.Invoke(Make(now, -pinch, move));
			else if (pinch > 0)
				On_PinchOut?.Invoke(Make(now, pinch, move));
			if (move.magnitude > 0)
				On_Swipe2Fingers?.Invoke(Make(now, 0, move));
		}
		else if (last != null)
		{
			On_PinchEnd?.Invoke(Make(last, 0, Vector2.zero));
			On_SwipeEnd2Fingers?.Invoke(Make(last, 0, Vector2.zero));
			if (Input.touchCount == 1)
				On_Cancel2Fingers?.Invoke(Make(last, 0, Vector2.zero));
		}
		last = now;
	}

	static Vector2 Middle(Vector2[] f) { return (f[0] + f[1]) * 0.5f; }

	static Gesture Make(Vector2[] fingers, float pinch, Vector2 move)
	{
		Gesture g = new Gesture { deltaPinch = pinch, deltaPosition = move, position = Middle(fingers) };
		Camera cam = Camera.allCameras.Length > 0 ? Camera.allCameras[0] : null;
		RaycastHit hit;
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(g.position), out hit, 100f))
			g.pickObject = hit.collider.gameObject;
		return g;
	}
}
