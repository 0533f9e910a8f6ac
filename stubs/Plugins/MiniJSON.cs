// Stand-in for the MiniJSON script: JSON text to and from Hashtable / ArrayList / double / string /
// bool / null, through System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	/// An object becomes a Hashtable, an array an ArrayList, a number a double. Invalid text gives null.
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

	static void Write(Utf8JsonWriter w, object value)
	{
		switch (value)
		{
			case null: w.WriteNullValue(); return;
			case string s: w.WriteStringValue(s); return;
			case char c: w.WriteStringValue(c.ToString()); return;
			case bool b: w.WriteBooleanValue(b); return;
			case float f: WriteNumber(w, f, f.ToString("R", CultureInfo.InvariantCulture)); return;
			case double d: WriteNumber(w, d, d.ToString("R", CultureInfo.InvariantCulture)); return;
			case decimal m: w.WriteNumberValue(m); return;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			case IEnumerable items:
				w.WriteStartArray();
				foreach (object item in items) Write(w, item);
				w.WriteEndArray();
				return;
		}
		if (value is int || value is long || value is short || value is byte || value is sbyte || value is uint || value is ulong || value is ushort)
		{
			w.WriteRawValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			return;
		}
		w.WriteStringValue(value.ToString());
	}

	static void WriteNumber(Utf8JsonWriter w, double d, string text)
	{
		if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue();
		else w.WriteRawValue(text);
	}
}
