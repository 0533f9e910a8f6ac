// Stand-in for the MiniJSON script, through System.Text.Json: JSON text to Hashtable / ArrayList /
// double / string / bool / null, and a Hashtable or other dictionary (of strings, bools, nulls and
// nested dictionaries) to JSON text.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	/// <summary>
	/// An object becomes a Hashtable, an array an ArrayList, a number a double. Invalid text gives null.
	/// </summary>
	public static object jsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json)) return null;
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

	public static string jsonEncode(object value)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static string JsonEncode(object value) { return jsonEncode(value); }

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	/// <summary>
	/// Anything else than null, a string, a bool or a dictionary is written as its ToString text.
	/// </summary>
	static void Write(Utf8JsonWriter w, object value)
	{
		switch (value)
		{
			case null: w.WriteNullValue(); return;
			case string s: w.WriteStringValue(s); return;
			case bool b: w.WriteBooleanValue(b); return;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			default: w.WriteStringValue(value.ToString()); return;
		}
	}
}
