// Stand-in for the native side of the plug-ins: their answers arrive on a later frame, as events or
// as messages sent to a script's object by name.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Native
{
	static NativeAnswers _runner;

	/// <summary>
	/// Runs the action in the Update of a hidden object kept across loads, in frame
	/// Time.frameCount + frames: with 1 (a script's call during a frame) the next frame, with 0 (a
	/// call made between frames) the coming frame.
	/// </summary>
	internal static void Later(Action action, int frames = 1)
	{
		if (_runner == null)
		{
			GameObject go = new GameObject("NativeAnswers");
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<NativeAnswers>();
		}
		_runner.queue.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
	}

	/// <summary>
	/// Sends a message, with a text argument, to every object that holds a component of the named
	/// type, the way the native code reaches a script. Returns the number of objects reached.
	/// </summary>
	internal static int Send(string componentType, string method, string arg)
	{
		int reached = 0;
		List<GameObject> done = new List<GameObject>();
		foreach (Type type in TypesNamed(componentType))
		{
			foreach (Object o in Object.FindObjectsOfType(type))
			{
				Component c = o as Component;
				if (c == null || done.Contains(c.gameObject)) continue;
				done.Add(c.gameObject);
				c.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
				reached++;
			}
		}
		if (reached == 0) Debug.Log("Native: no " + componentType + " object for " + method);
		return reached;
	}

	static List<Type> TypesNamed(string name)
	{
		List<Type> found = new List<Type>();
		foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t;
			try { t = a.GetType(name, false); } catch { t = null; }
			if (t != null && typeof(Component).IsAssignableFrom(t)) found.Add(t);
		}
		return found;
	}

	/// <summary>
	/// Forgets every answer still queued, everything the stand-ins recorded and every handler
	/// added to their events.
	/// </summary>
	public static void ResetAll()
	{
		if (_runner != null) _runner.queue.Clear();
		EtceteraBinding.Reset();
		EtceteraTwoBinding.Reset();
		EtceteraAndroid.Reset();
		Billing.Reset();
		TapjoyBinding.Reset();
		Ads.Reset();
		FlurryController.Reset();
		MicRecorder.Reset();
	}
}

/// <summary>The hidden object that runs the queued answers when their frame comes.</summary>
internal class NativeAnswers : MonoBehaviour
{
	internal readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

	void Update()
	{
		List<KeyValuePair<int, Action>> due = queue.FindAll(q => q.Key <= Time.frameCount);
		queue.RemoveAll(q => q.Key <= Time.frameCount);
		foreach (KeyValuePair<int, Action> q in due)
		{
			try { q.Value(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
