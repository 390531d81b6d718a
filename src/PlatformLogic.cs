/*
 * Picks a tk2d asset tier ("4x", "2x" or "1x") from combined system and graphics memory in MB and
 * the screen's pixel count, and shows the unsupported-device object when no tier's thresholds are
 * all met. On non-mobile platforms the object survives scene loads and reruns the check whenever
 * fullscreen mode toggles.
 */
using UnityEngine;

public class PlatformLogic : MonoBehaviour {
	/// <summary>
	/// Starts false, so launching in fullscreen triggers one extra detection on the first Update.
	/// </summary>
	private bool lastStateWasFullScreen;

	public GameObject deviceNotSupported;

	private int memory1x = 128;
	private int memory2x = 256;
	private int memory4x = 512;

	private int pixels1x = 100000;
	private int pixels2x = 450000;
	private int pixels4x = 2000000;

	void Awake(){
		if ((Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.BB10Player) && (Application.platform != RuntimePlatform.WP8Player)) {
			DontDestroyOnLoad(gameObject);
		}
		DetectResolution ();
	}

	private void DetectResolution(){
		// A tier needs both thresholds: 1024 MB at 1280x720 (921,600 pixels) fails 4x on pixels
		// and lands on 2x.
		int memory = SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize;
		int pixels = Screen.width * Screen.height;

		if (memory >= memory4x && pixels >= (pixels4x)){
			tk2dSystem.CurrentPlatform = "4x";
		} else if(memory >= memory2x && pixels >= pixels2x){
			tk2dSystem.CurrentPlatform = "2x";
		}else if(memory >= memory1x && pixels >= pixels1x){
			tk2dSystem.CurrentPlatform = "1x";
		}else{
			deviceNotSupported.SetActive(true);
		}
	}
	
	void Update () {
		if ((Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.BB10Player) && (Application.platform != RuntimePlatform.WP8Player)) {
			if (Screen.fullScreen && !lastStateWasFullScreen) {
				DetectResolution ();
				lastStateWasFullScreen = true;
			} else if (!Screen.fullScreen && lastStateWasFullScreen) {
				DetectResolution ();
				lastStateWasFullScreen = false;
			} 
		}
	}
}
