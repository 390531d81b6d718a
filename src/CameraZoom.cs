/*
 * Zooms and pans a camera with two-finger EasyTouch gestures. Pinches change field of view (kept
 * within 25–60) and orthographic size (kept within 0.3–0.75), and two-finger swipes slide the
 * camera across x and z within fixed edges. Handlers are added in OnEnable and removed in
 * OnDisable and OnDestroy. While controlManager.isZoomInForce is set, Update pins both values at
 * their zoomed-in minimum; ForceZoomIn saves the current values first and CancelZoomInForced
 * restores them, so the save must come before the flag is used.
 */
using UnityEngine;


public class CameraZoom : MonoBehaviour
{
  private GameObject trail;
  public Camera cam;
  private float lastFieldOfView;
  private float lastOrtographicSize;

  private void OnEnable()
  {
    cam = this.camera;

    EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
    
    EasyTouch.On_PinchIn += On_PinchIn;
    EasyTouch.On_PinchOut += On_PinchOut;
    EasyTouch.On_PinchEnd += On_PinchEnd;

    EasyTouch.On_SwipeStart2Fingers  += On_SwipeStart2Fingers;
    EasyTouch.On_Swipe2Fingers  += On_Swipe2Fingers;
    EasyTouch.On_SwipeEnd2Fingers  += On_SwipeEnd2Fingers;

    EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;
  }
  
  private void OnDisable()
  {
    // Both OnDisable and OnDestroy unsubscribe; removing a handler that is not attached has no
    // effect on a C# event.
    UnsubscribeEvent();
  }

  private void OnDestroy()
  {
    UnsubscribeEvent();
  }

  private void UnsubscribeEvent()
  {
    EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;

    EasyTouch.On_PinchIn -= On_PinchIn;
    EasyTouch.On_PinchOut -= On_PinchOut;
    EasyTouch.On_PinchEnd -= On_PinchEnd;

    EasyTouch.On_SwipeStart2Fingers -= On_SwipeStart2Fingers;
    EasyTouch.On_Swipe2Fingers -= On_Swipe2Fingers;
    EasyTouch.On_SwipeEnd2Fingers -= On_SwipeEnd2Fingers;

    EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;
  }

  private void On_TouchStart2Fingers( Gesture gesture){
    if (gesture.pickObject == this.gameObject) {
    }
  }

  public void ForceZoomIn() {
    this.lastFieldOfView = this.camera.fieldOfView;
    this.lastOrtographicSize = this.camera.orthographicSize;
  }

  public void CancelZoomInForced() {
    this.camera.fieldOfView = this.lastFieldOfView;
    this.camera.orthographicSize = this.lastOrtographicSize;
  }

  private void Update() {
    // Runs every frame, so it overrides any pinch for as long as the flag stays on.
    if (StaticData.controlManager.isZoomInForce) {
      this.camera.fieldOfView = 25;
      this.camera.orthographicSize = 0.3f;
    }
  }
  
  private void On_PinchIn(Gesture gesture){
    cam = this.camera;
    // Example: deltaPinch 10 at a 0.02 s frame gives delta 0.2, so field of view grows by 0.4 and
    // orthographic size by 0.004, then both are clamped.
    float delta = Time.deltaTime * gesture.deltaPinch;
    this.camera.fieldOfView += delta*2;
    this.camera.orthographicSize += delta/50;
    if (this.camera.fieldOfView > 60) {
      this.camera.fieldOfView = 60;  
    }
    else if (this.camera.fieldOfView < 25) {
      this.camera.fieldOfView = 25;  
    }

    if (this.camera.orthographicSize > 0.75f) {
      this.camera.orthographicSize = 0.75f;  
    }
    else if (this.camera.orthographicSize < 0.3f) {
      this.camera.orthographicSize = 0.3f;  
    }
  }
  
  /// <summary>
  /// Mirrors On_PinchIn: it subtracts the same amounts, which zooms in, with the same limits.
  /// </summary>
  private void On_PinchOut(Gesture gesture){
    float delta = Time.deltaTime * gesture.deltaPinch;
    this.camera.fieldOfView -= delta*2;
    this.camera.orthographicSize -= delta/50;
    if (this.camera.fieldOfView > 60) {
      this.camera.fieldOfView = 60;  
    }
    else if (this.camera.fieldOfView < 25) {
      this.camera.fieldOfView = 25;  
    }

    if (this.camera.orthographicSize > 0.75f) {
      this.camera.orthographicSize = 0.75f;  
    }
    else if (this.camera.orthographicSize < 0.3f) {
      this.camera.orthographicSize = 0.3f;  
    }
  }
  
  private void On_PinchEnd(Gesture gesture){
  }

  private void On_SwipeStart2Fingers(Gesture gesture){
  }

  private void On_Swipe2Fingers(Gesture gesture){
    // Each branch guards one edge. When the camera is past it and the swipe would push it further
    // out, that swipe axis is zeroed and the camera is placed at 0.41, -0.41, 0.81 or -0.51. Only
    // one branch runs per event, so no movement happens on that event.
    if (this.transform.position.x > 0.4f && gesture.deltaPosition.y < 0) {
      gesture.deltaPosition.y = 0f;
      this.transform.position = new Vector3(0.41f, this.transform.position.y, this.transform.position.z);
    }
    else if (this.transform.position.x < -0.4f && gesture.deltaPosition.y > 0) {
      gesture.deltaPosition.y = 0f;
      this.transform.position = new Vector3(-0.41f, this.transform.position.y, this.transform.position.z);
    }
    else if (this.transform.position.z > 0.8f && gesture.deltaPosition.x > 0) {
      gesture.deltaPosition.x = 0f;
      this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0.81f);
    }
    else if (this.transform.position.z < -0.5f && gesture.deltaPosition.x < 0) {
      gesture.deltaPosition.x = 0f;
      this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -0.51f);
    }
    else {
      // Screen y moves world x and screen x moves world z, at 0.002 per unit. Example:
      // deltaPosition (10, -20) moves x by +0.04 and z by +0.02.
      this.transform.position -= new Vector3(gesture.deltaPosition.y * 0.002f, 0, gesture.deltaPosition.x * -0.002f);
    }
  }

  private void On_SwipeEnd2Fingers(Gesture gesture){
  }

  private void On_Cancel2Fingers(Gesture gesture){
  }
}
