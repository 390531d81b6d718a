using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The other side of the network: "peer NAME open [INVITE]", "peer NAME join", "peer NAME set KEY
/// VALUE", "peer NAME rpc OBJECT METHOD [ARGS]", "peer NAME make PREFAB [OBJECT]" (at that object's
/// place), "peer NAME online",
/// "peer NAME offline", "peer NAME leave". Properties are strings, as the game reads them; RPC
/// arguments are ints, floats (with a point), true/false, or strings.
/// </summary>
public static class Peers
{
	public static void Run(string[] words)
	{
		string name = words[1];
		switch (words[2])
		{
			case "open":
				PhotonNetwork.PeerOpenRoom(name, words.Length > 3 ? words[3] : string.Empty);
				break;
			case "join":
				PhotonNetwork.PeerJoin(name);
				break;
			case "set":
				PhotonNetwork.PeerSetProperty(name, words[3], words[4]);
				break;
			case "rpc":
				List<object> args = new List<object>();
				for (int i = 5; i < words.Length; i++)
					args.Add(Value(words[i]));
				PhotonNetwork.PeerRpc(name, words[3], words[4], args.ToArray());
				break;
			case "make":
				PhotonNetwork.PeerInstantiate(name, words[3], words.Length > 4 ? string.Join(" ", words, 4, words.Length - 4) : null);
				break;
			case "online":
				PhotonNetwork.PeerOnline(name, true);
				break;
			case "offline":
				PhotonNetwork.PeerOnline(name, false);
				break;
			case "leave":
				PhotonNetwork.PeerLeave(name);
				break;
		}
	}

	static object Value(string word)
	{
		int i;
		float f;
		bool b;
		if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (word.Contains(".") && float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		if (bool.TryParse(word, out b))
			return b;
		return word;
	}
}
