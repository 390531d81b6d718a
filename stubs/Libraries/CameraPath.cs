// Stand-in for the Camera Path animator (CameraPathBezierAnimator): Play moves its camera through
// its points over its duration, then raises AnimationFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
	public Transform animationObject;
	public List<Transform> points = new List<Transform>();
	public float duration = 3f;
	public event Action AnimationFinished;
	bool playing;
	float elapsed;

	public void Play()
	{
		playing = true;
		elapsed = 0;
		Engine.Print("camera path start");
	}

	void Update()
	{
		if (!playing || points.Count == 0)
			return;
		elapsed += Time.deltaTime;
		float p = Mathf.Clamp01(elapsed / duration) * (points.Count - 1);
		int i = Math.Min((int)p, points.Count - 1);
		int j = Math.Min(i + 1, points.Count - 1);
		animationObject.position = Vector3.Lerp(points[i].position, points[j].position, p - i);
		animationObject.rotation = Quaternion.Lerp(points[i].rotation, points[j].rotation, p - i);
		if (elapsed >= duration)
		{
			playing = false;
			Engine.Print("camera path end");
			AnimationFinished?.Invoke();
		}
	}
}
