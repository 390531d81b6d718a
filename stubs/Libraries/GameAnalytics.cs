// Stand-in for the GameAnalytics service (GA, GA_Error, GA_Tracker): it prints the events that
// the game sends; nothing leaves this machine.
using UnityEngine;

public class GA : MonoBehaviour
{
	public static GA_API API = new GA_API();
	public static GA_Settings SettingsGA { get; private set; } = new GA_Settings();

	internal static void Record(string line)
	{
		Engine.Print("analytics " + line);
	}

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
		public GA_Error Error = new GA_Error();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName) { GA.Record(eventName); }
}

public class GA_Error
{
	public enum SeverityType { critical, error, warning, info, debug }

	public void NewEvent(SeverityType severity, string message) { GA.Record(severity + ": " + message); }
}

public class GA_Settings
{
	public string CustomUserID { get; private set; }

	public void SetCustomUserID(string id)
	{
		CustomUserID = id;
		GA.Record("user " + id);
	}
}

public class GA_Tracker : MonoBehaviour
{
	public bool TrackTarget;
}
