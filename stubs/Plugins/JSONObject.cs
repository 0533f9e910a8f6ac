// Stand-in for the JSONObject script: reads a flat JSON object into a Dictionary<string,string>,
// through System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	readonly Dictionary<string, string> _fields;

	/// <summary>Text that is not a JSON object leaves it empty, and ToDictionary then gives null.</summary>
	public JSONObject(string json)
	{
		if (string.IsNullOrEmpty(json)) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
				_fields = new Dictionary<string, string>();
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					_fields[p.Name] = Text(p.Value);
			}
		}
		catch (JsonException)
		{
			_fields = null;
		}
	}

	/// <summary>
	/// Each field as text: a string as it is, a number or true/false as written, null as null, a nested
	/// object or array as its JSON text.
	/// </summary>
	public Dictionary<string, string> ToDictionary()
	{
		return _fields == null ? null : new Dictionary<string, string>(_fields);
	}

	static string Text(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Null: return null;
			default: return e.GetRawText();
		}
	}
}
