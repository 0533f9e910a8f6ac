// Stand-in for the iTween script: tweens an object's position, scale or colour, or a plain value,
// over the frame clock, and calls the onstart / onupdate / oncomplete methods by name. Each tween is
// an iTween component on the tweened object, advanced in its Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Color, Value }

	static readonly List<iTween> running = new List<iTween>();

	/// Key/value pairs into a Hashtable: Hash("x", 1, "time", 0.5f).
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

	/// Moves to x, y, z (or "position"); the axes not given stay. "islocal" moves localPosition.
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// Scales localScale to x, y, z (or "scale"); the axes not given stay.
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// Fades the material colour of the object's renderers (and its children's, unless
	/// "includechildren" is false) to r, g, b, a (or "color"); the channels not given stay.
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }

	/// Runs a value (float, Vector2, Vector3 or Color) from "from" to "to", handing each step to the
	/// "onupdate" method.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// Stops every tween on the object.
	public static void Stop(GameObject target) { Stop(target, null); }

	/// Stops the tweens of one kind on the object: "MoveTo", "ScaleTo", "ColorTo", "ValueTo" (or
	/// "move", "scale", ...).
	public static void Stop(GameObject target, string type)
	{
		if (target == null) return;
		string kind = type == null ? null : type.ToLowerInvariant();
		if (kind != null && kind.EndsWith("to")) kind = kind.Substring(0, kind.Length - 2);
		foreach (iTween t in Running())
			if (t.target == target && (kind == null || t.kind.ToString().ToLowerInvariant() == kind)) t.Halt();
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
	object fromValue, toValue;

	void Setup(GameObject target, Kind kind, Hashtable args)
	{
		this.target = target;
		this.kind = kind;
		this.args = args;
		time = Number(args["time"], 1f);
		delay = Number(args["delay"], 0f);
		ease = ParseEnum(args["easetype"], EaseType.easeOutExpo);
		loop = ParseEnum(args["looptype"], LoopType.none);
		isLocal = Flag(args["islocal"], false);
		ignoreTimeScale = Flag(args["ignoretimescale"], false);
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
		if (loop == LoopType.pingPong) forward = !forward;
		Apply(elapsed / time);
	}

	/// The tween starts: the starting values are read, onstart is called, and a tween with no time
	/// ends at once.
	void Begin()
	{
		started = true;
		switch (kind)
		{
			case Kind.Move:
				fromVector = isLocal ? target.transform.localPosition : target.transform.position;
				toVector = Axes(fromVector, args["position"]);
				break;
			case Kind.Scale:
				fromVector = target.transform.localScale;
				toVector = Axes(fromVector, args["scale"]);
				break;
			case Kind.Color:
				renderers = Flag(args["includechildren"], true)
					? target.GetComponentsInChildren<Renderer>(true)
					: (target.renderer == null ? new Renderer[0] : new[] { target.renderer });
				fromColors = new Color[renderers.Length];
				for (int i = 0; i < renderers.Length; i++) fromColors[i] = renderers[i].material.color;
				toChannels = new float?[4];
				if (args["color"] is Color)
				{
					Color c = (Color)args["color"];
					toChannels = new float?[] { c.r, c.g, c.b, c.a };
				}
				string[] names = { "r", "g", "b", "a" };
				for (int i = 0; i < 4; i++)
					if (args.ContainsKey(names[i])) toChannels[i] = Number(args[names[i]], 0f);
				break;
			case Kind.Value:
				fromValue = args["from"];
				toValue = args["to"];
				if (Mix(0f) == null)
				{
					Debug.LogError("iTween.ValueTo: \"from\" and \"to\" must both be numbers, Vector2, Vector3 or Color");
					Halt();
					return;
				}
				break;
		}
		Call("onstart", null, false);
		if (stopped) return;
		if (time <= 0)
		{
			Apply(1f);
			Finish();
		}
	}

	Vector3 Axes(Vector3 current, object whole)
	{
		Vector3 v = current;
		if (whole is Vector3) v = (Vector3)whole;
		else if (whole is Transform) v = kind == Kind.Scale ? ((Transform)whole).localScale : ((Transform)whole).position;
		if (args.ContainsKey("x")) v.x = Number(args["x"], v.x);
		if (args.ContainsKey("y")) v.y = Number(args["y"], v.y);
		if (args.ContainsKey("z")) v.z = Number(args["z"], v.z);
		return v;
	}

	/// Sets the values for a point of the tween (0 start, 1 end), eased, and calls onupdate.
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
				Call("onupdate", Mix(f), true);
				return;
		}
		Call("onupdate", null, false);
	}

	object Mix(float f)
	{
		float a, b;
		if (IsNumber(fromValue) && IsNumber(toValue))
		{
			a = Number(fromValue, 0f);
			b = Number(toValue, 0f);
			return a + (b - a) * f;
		}
		if (fromValue is Color && toValue is Color)
		{
			Color c0 = (Color)fromValue, c1 = (Color)toValue;
			return new Color(c0.r + (c1.r - c0.r) * f, c0.g + (c1.g - c0.g) * f, c0.b + (c1.b - c0.b) * f, c0.a + (c1.a - c0.a) * f);
		}
		if (fromValue is Vector3 && toValue is Vector3) return Lerp((Vector3)fromValue, (Vector3)toValue, f);
		if (fromValue is Vector2 && toValue is Vector2)
		{
			Vector2 v0 = (Vector2)fromValue, v1 = (Vector2)toValue;
			return new Vector2(v0.x + (v1.x - v0.x) * f, v0.y + (v1.y - v0.y) * f);
		}
		return null;
	}

	void Finish()
	{
		Halt();
		Call("oncomplete", null, false);
	}

	void Halt()
	{
		if (stopped) return;
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	/// Calls the method named under the key (onstart, onupdate, oncomplete) on its target object
	/// (the key + "target", else the tweened object), with the key + "params" value if given.
	void Call(string key, object value, bool hasValue)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject to = args[key + "target"] as GameObject;
		if (to == null) to = target;
		if (to == null) return;
		if (!hasValue && args.ContainsKey(key + "params"))
		{
			value = args[key + "params"];
			hasValue = true;
		}
		if (hasValue) to.SendMessage(method, value);
		else to.SendMessage(method);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
	}

	static float Channel(float from, float? to, float f) { return to.HasValue ? from + (to.Value - from) * f : from; }

	static bool IsNumber(object o)
	{
		return o is int || o is float || o is double || o is long || o is short || o is byte || o is decimal || o is uint;
	}

	static float Number(object o, float fallback)
	{
		if (IsNumber(o)) return Convert.ToSingle(o, CultureInfo.InvariantCulture);
		float f;
		if (o is string && float.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return fallback;
	}

	static bool Flag(object o, bool fallback)
	{
		if (o is bool) return (bool)o;
		bool b;
		if (o is string && bool.TryParse((string)o, out b)) return b;
		return fallback;
	}

	static T ParseEnum<T>(object o, T fallback) where T : struct
	{
		if (o is T) return (T)o;
		T parsed;
		if (o is string && Enum.TryParse((string)o, true, out parsed)) return parsed;
		return fallback;
	}

	/// The eased fraction, for t from 0 to 1 (the usual Penner curves).
	static float Ease(EaseType type, float t)
	{
		const float pi = (float)Math.PI;
		const float back = 1.70158f;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return PowIn(t, 2);
			case EaseType.easeOutQuad: return PowOut(t, 2);
			case EaseType.easeInOutQuad: return PowInOut(t, 2);
			case EaseType.easeInCubic: return PowIn(t, 3);
			case EaseType.easeOutCubic: return PowOut(t, 3);
			case EaseType.easeInOutCubic: return PowInOut(t, 3);
			case EaseType.easeInQuart: return PowIn(t, 4);
			case EaseType.easeOutQuart: return PowOut(t, 4);
			case EaseType.easeInOutQuart: return PowInOut(t, 4);
			case EaseType.easeInQuint: return PowIn(t, 5);
			case EaseType.easeOutQuint: return PowOut(t, 5);
			case EaseType.easeInOutQuint: return PowInOut(t, 5);
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
			case EaseType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
			case EaseType.easeInOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1 - t * t);
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.easeInOutCirc:
				return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
					: ((float)Math.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1f) / 2f;
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2 * t)) / 2f : (1f + BounceOut(2 * t - 1)) / 2f;
			case EaseType.easeInBack: return (back + 1) * t * t * t - back * t * t;
			case EaseType.easeOutBack: return 1f + (back + 1) * (t - 1) * (t - 1) * (t - 1) + back * (t - 1) * (t - 1);
			case EaseType.easeInOutBack:
			{
				float c = back * 1.525f;
				return t < 0.5f ? (2 * t) * (2 * t) * ((c + 1) * 2 * t - c) / 2f
					: ((2 * t - 2) * (2 * t - 2) * ((c + 1) * (2 * t - 2) + c) + 2) / 2f;
			}
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3)) + 1f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				double s = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
				return t < 0.5f ? -(float)(Math.Pow(2, 20 * t - 10) * s) / 2f : (float)(Math.Pow(2, -20 * t + 10) * s) / 2f + 1f;
		}
		return t;
	}

	static float PowIn(float t, int p) { return (float)Math.Pow(t, p); }
	static float PowOut(float t, int p) { return 1f - (float)Math.Pow(1 - t, p); }
	static float PowInOut(float t, int p)
	{
		return t < 0.5f ? (float)(Math.Pow(2, p - 1) * Math.Pow(t, p)) : 1f - (float)Math.Pow(-2 * t + 2, p) / 2f;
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
