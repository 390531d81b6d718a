/*
 * Forwards each OnGUI call to the Reporter component cached from the same GameObject in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;
	// Use this for initialization
	void Awake ()
	{
		reporter = gameObject.GetComponent<Reporter> ();
	}
	void OnGUI ()
	{
		reporter.OnGUIDraw ();
	}
}
