// Stand-in for the iTween script: tweens an object's position, scale or colour, or a float value,
// over the frame clock, and calls the onstart / onupdate / oncomplete methods by name. Each tween is
// an iTween component on the tweened object, advanced in its Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeInCubic, easeInBounce, easeOutBack }

	public enum LoopType { none, pingPong }

	enum Kind { Move, Scale, Color, Value }

	static readonly List<iTween> running = new List<iTween>();

	/// <summary>Key/value pairs into a Hashtable: Hash("x", 1, "time", 0.5f).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: the arguments must come in key/value pairs");
			return hash;
		}
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Moves to x, y, z; the axes not given stay. "islocal" moves localPosition.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// <summary>Scales localScale to x, y, z; the axes not given stay.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// <summary>
	/// Fades the material colour of the object's and its children's renderers to r, g, b, a; the
	/// channels not given stay.
	/// </summary>
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }

	/// <summary>Runs a float from "from" to "to", handing each step to the "onupdate" method.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>Stops every tween on the object.</summary>
	public static void Stop(GameObject target) { Stop(target, null); }

	/// <summary>
	/// Stops the tweens of one kind on the object: "MoveTo", "ScaleTo", "ColorTo" or "ValueTo".
	/// </summary>
	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		foreach (iTween t in Running())
			if (t.target == target && (type == null || t.kind + "To" == type)) t.Halt();
	}

	static List<iTween> Running()
	{
		running.RemoveAll(t => t == null || t.stopped);
		return new List<iTween>(running);
	}

	static void Launch(GameObject target, Kind kind, Hashtable raw)
	{
		if (target == null)
		{
			Debug.LogError("iTween." + kind + "To: no object to tween");
			return;
		}
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;

		// A new tween of a kind takes over from one of the same kind running on the object.
		foreach (iTween t in Running())
			if (t.target == target && t.kind == kind) t.Halt();

		iTween tween = target.AddComponent<iTween>();
		tween.Setup(target, kind, args);
		running.Add(tween);
		if (tween.delay <= 0) tween.Begin();
	}

	GameObject target;
	Kind kind;
	Hashtable args;
	float time, delay, waited, elapsed;
	EaseType ease;
	LoopType loop;
	bool isLocal, ignoreTimeScale, started, stopped, forward = true;

	Vector3 fromVector, toVector;
	Renderer[] renderers;
	Color[] fromColors;
	float?[] toChannels;
	float fromValue, toValue;

	void Setup(GameObject target, Kind kind, Hashtable args)
	{
		this.target = target;
		this.kind = kind;
		this.args = args;
		time = Number(args["time"], 1f);
		delay = Number(args["delay"], 0f);
		ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		loop = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
		isLocal = args["islocal"] is bool && (bool)args["islocal"];
		ignoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
	}

	void Update()
	{
		if (stopped) return;
		if (target != gameObject)
		{
			// A copy made by Instantiate does not tween the original.
			Halt();
			return;
		}
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
			Begin();
			if (stopped) return;
		}
		elapsed += dt;
		if (elapsed < time)
		{
			Apply(elapsed / time);
			return;
		}
		if (loop == LoopType.none)
		{
			Apply(1f);
			Finish();
			return;
		}
		elapsed %= time;
		forward = !forward;
		Apply(elapsed / time);
	}

	/// <summary>
	/// The tween starts: the starting values are read, onstart is called, and a tween with no time
	/// ends at once.
	/// </summary>
	void Begin()
	{
		started = true;
		switch (kind)
		{
			case Kind.Move:
				fromVector = isLocal ? target.transform.localPosition : target.transform.position;
				toVector = Axes(fromVector);
				break;
			case Kind.Scale:
				fromVector = target.transform.localScale;
				toVector = Axes(fromVector);
				break;
			case Kind.Color:
				renderers = target.GetComponentsInChildren<Renderer>(true);
				fromColors = new Color[renderers.Length];
				for (int i = 0; i < renderers.Length; i++) fromColors[i] = renderers[i].material.color;
				toChannels = new float?[4];
				string[] names = { "r", "g", "b", "a" };
				for (int i = 0; i < 4; i++)
					if (args.ContainsKey(names[i])) toChannels[i] = Number(args[names[i]], 0f);
				break;
			case Kind.Value:
				if (!IsNumber(args["from"]) || !IsNumber(args["to"]))
				{
					Debug.LogError("iTween.ValueTo: \"from\" and \"to\" must both be numbers");
					Halt();
					return;
				}
				fromValue = Number(args["from"], 0f);
				toValue = Number(args["to"], 0f);
				break;
		}
		Call("onstart", null);
		if (stopped) return;
		if (time <= 0)
		{
			Apply(1f);
			Finish();
		}
	}

	Vector3 Axes(Vector3 current)
	{
		Vector3 v = current;
		if (args.ContainsKey("x")) v.x = Number(args["x"], v.x);
		if (args.ContainsKey("y")) v.y = Number(args["y"], v.y);
		if (args.ContainsKey("z")) v.z = Number(args["z"], v.z);
		return v;
	}

	/// <summary>
	/// Sets the values for a point of the tween (0 start, 1 end), eased; a value tween hands its
	/// value to onupdate.
	/// </summary>
	void Apply(float percentage)
	{
		if (target == null) { Halt(); return; }
		float f = Ease(ease, forward ? percentage : 1f - percentage);
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) target.transform.localPosition = Lerp(fromVector, toVector, f);
				else target.transform.position = Lerp(fromVector, toVector, f);
				break;
			case Kind.Scale:
				target.transform.localScale = Lerp(fromVector, toVector, f);
				break;
			case Kind.Color:
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] == null) continue;
					Color from = fromColors[i];
					renderers[i].material.color = new Color(
						Channel(from.r, toChannels[0], f), Channel(from.g, toChannels[1], f),
						Channel(from.b, toChannels[2], f), Channel(from.a, toChannels[3], f));
				}
				break;
			case Kind.Value:
				Call("onupdate", fromValue + (toValue - fromValue) * f);
				break;
		}
	}

	void Finish()
	{
		Halt();
		Call("oncomplete", args["oncompleteparams"]);
	}

	void Halt()
	{
		if (stopped) return;
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	/// <summary>
	/// Calls the method named under the key (onstart, onupdate, oncomplete) on the tweened object,
	/// with the value if there is one.
	/// </summary>
	void Call(string key, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method) || target == null) return;
		if (value != null) target.SendMessage(method, value);
		else target.SendMessage(method);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
	}

	static float Channel(float from, float? to, float f) { return to.HasValue ? from + (to.Value - from) * f : from; }

	static bool IsNumber(object o) { return o is int || o is float || o is double; }

	static float Number(object o, float fallback) { return IsNumber(o) ? Convert.ToSingle(o) : fallback; }

	/// <summary>The eased fraction, for t from 0 to 1 (the usual Penner curves).</summary>
	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case EaseType.easeInCubic: return (float)Math.Pow(t, 3);
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBack: return 1f + (back + 1) * (t - 1) * (t - 1) * (t - 1) + back * (t - 1) * (t - 1);
			default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t); // easeOutExpo
		}
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1 / d) return n * t * t;
		if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
