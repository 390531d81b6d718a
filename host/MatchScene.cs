using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void RegisterMatchPrefabs()
	{
	}

	/// <summary>The match scene, single player or online.</summary>
	static void Match(bool online)
	{
	}
}
