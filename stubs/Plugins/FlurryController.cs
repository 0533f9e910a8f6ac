// Stand-in for the Flurry analytics wrapper: keeps the names of the events logged and sends nothing;
// the session calls are only logged.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryController
{
	static readonly List<string> _names = new List<string>();

	public static void LogEvent(string name) { LogEvent(name, null, null); }

	public static void LogEvent(string name, string key, string value)
	{
		_names.Add(name);
		Debug.Log("Flurry: " + name + (key == null ? "" : " {" + key + ": " + value + "}"));
	}

	public static void onStartSession() { Debug.Log("Flurry: session started"); }

	public static void onEndSession() { Debug.Log("Flurry: session ended"); }

	public static void setContinueSessionMillis(int millis) { Debug.Log("Flurry: sessions continue within " + millis + " ms"); }

	/// <summary>The names of the events logged, in order.</summary>
	public static List<string> EventNames() { return new List<string>(_names); }

	internal static void Reset() { _names.Clear(); }
}
