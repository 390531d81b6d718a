/*
 * On Android, quits the application as soon as Home, Escape or Menu is held, and survives scene
 * loads.
 */
using UnityEngine;

public class AndroidKeys : MonoBehaviour
{
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKey (KeyCode.Home) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {
				Application.Quit ();
				return;
			}
		}
	}
}
