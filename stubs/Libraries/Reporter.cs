// Stand-in for the in-game log viewer (Reporter): it collects the logged lines, and each
// OnGUIDraw shows the newest one (printed when it changes).
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public List<string> lines = new List<string>();
	string shown;

	void Awake()
	{
		Debug.Logged += Collect;
	}

	void OnDestroy()
	{
		Debug.Logged -= Collect;
	}

	void Collect(string line) { lines.Add(line); }

	public void OnGUIDraw()
	{
		if (lines.Count == 0 || lines[lines.Count - 1] == shown)
			return;
		shown = lines[lines.Count - 1];
		Engine.Print("logview " + shown);
	}
}
