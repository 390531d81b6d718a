/*
 * Stores the camera's start position and rotation on Awake. After the path animator finishes, it
 * waits 1.5 seconds and restores them, setting the near clip plane to 0.8.
 */
using System.Collections;
using UnityEngine;

public class CameraEventListener : MonoBehaviour
{
	[SerializeField]
	private CameraPathBezierAnimator animator;
  public Camera cam;
  public Vector3 startPos;
  public Quaternion startRot;
	
	private void Awake() {
		animator.AnimationFinished += OnAnimationFinished;
    this.startPos = cam.transform.position;
    this.startRot = cam.transform.rotation;
	}

	private void OnAnimationFinished() {
    StartCoroutine(WaitToChangeCamera());
  }
	
	IEnumerator WaitToChangeCamera() {
    yield return new WaitForSeconds(1.5f);
    cam.transform.position = this.startPos;
    cam.transform.rotation = this.startRot;
    cam.nearClipPlane = 0.8f;
	}
}
