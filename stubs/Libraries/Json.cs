// Stand-ins for the JSONObject and MiniJSON parsers: both hand the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>A parsed JSON value: objects and arrays give their values in order in list.</summary>
public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;

	public JSONObject(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text))
			Read(doc.RootElement);
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		if (e.ValueKind == JsonValueKind.Object)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
		}
		else if (e.ValueKind == JsonValueKind.Array)
		{
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(new JSONObject(item));
		}
		else if (e.ValueKind == JsonValueKind.String)
			str = e.GetString();
		else if (e.ValueKind == JsonValueKind.Number)
			n = e.GetSingle();
	}
}

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = Convert(p.Value);
					return obj;
				case JsonValueKind.Array:
					List<object> array = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						array.Add(Convert(item));
					return array;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
