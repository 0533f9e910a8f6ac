// Stand-in for the Flurry analytics wrapper: records the session and the events logged, and sends
// nothing.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryController
{
	public class LoggedEvent
	{
		public string name;
		/// The event's one parameter (key and value), or null.
		public string key, value;
		public bool inSession;
	}

	/// Every event logged, in order.
	public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();
	public static bool SessionActive;
	public static int SessionsStarted;
	public static int ContinueSessionMillis;

	public static void LogEvent(string name) { LogEvent(name, null, null); }

	public static void LogEvent(string name, string key, string value)
	{
		Events.Add(new LoggedEvent { name = name, key = key, value = value, inSession = SessionActive });
		Debug.Log("Flurry: " + name + (key == null ? "" : " {" + key + ": " + value + "}"));
	}

	public static void onStartSession()
	{
		SessionActive = true;
		SessionsStarted++;
		Debug.Log("Flurry: session started");
	}

	public static void onEndSession()
	{
		SessionActive = false;
		Debug.Log("Flurry: session ended");
	}

	public static void setContinueSessionMillis(int millis)
	{
		ContinueSessionMillis = millis;
		Debug.Log("Flurry: sessions continue within " + millis + " ms");
	}

	/// The names of the events logged, in order.
	public static List<string> EventNames()
	{
		List<string> names = new List<string>();
		foreach (LoggedEvent e in Events) names.Add(e.name);
		return names;
	}

	internal static void Reset()
	{
		Events.Clear();
		SessionActive = false;
		SessionsStarted = 0;
		ContinueSessionMillis = 0;
	}
}
