// Stand-in for iTween: MoveTo, MoveFrom and ScaleTo really run over the simulated clock
// (keys x, y, time, delay, easeType); a later tween of the same kind on an object replaces the
// running one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens run from Engine.Tick here rather than from an iTween component added to the target, as
/// iTween itself does. Only x, y, z, time, delay and easeType are read, while iTween also takes
/// keys such as position, speed, islocal and oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// iTween has many more ease types. An easeType string naming one of those makes Enum.Parse
	/// throw in Add here.
	/// </summary>
	public enum EaseType { linear, easeOutExpo, easeOutBack, easeInOutBack, easeInOutElastic }

	class Tween
	{
		public GameObject target;
		public bool scale;
		public bool from;
		public Hashtable args;
		public Vector3 start, end;
		public float time, delay, elapsed;
		public EaseType ease;
		public bool begun;
	}

	static List<Tween> tweens = new List<Tween>();
	static bool ticking;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Add(target, args, false, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Add(target, args, false, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Add(target, args, true, false); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Add(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time), true, false);
	}

	static float Number(Hashtable args, string key, float otherwise)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	static void Add(GameObject target, Hashtable args, bool scale, bool from)
	{
		if (!ticking)
		{
			ticking = true;
			Engine.Tick += Run;
		}
		tweens.RemoveAll(t => t.target == (object)target && t.scale == scale);
		object ease = args.ContainsKey("easeType") ? args["easeType"] : EaseType.easeOutExpo;
		Tween tween = new Tween
		{
			target = target, scale = scale, from = from, args = args,
			time = Number(args, "time", 1f), delay = Number(args, "delay", 0f),
			ease = ease is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString())
		};
		tweens.Add(tween);
		if (tween.delay <= 0)
			Begin(tween);
	}

	static Vector3 Current(Tween t) { return t.scale ? t.target.transform.localScale : t.target.transform.position; }

	static void Begin(Tween t)
	{
		t.begun = true;
		Vector3 now = Current(t);
		Vector3 goal = new Vector3(Number(t.args, "x", now.x), Number(t.args, "y", now.y), Number(t.args, "z", now.z));
		t.start = t.from ? goal : now;
		t.end = t.from ? now : goal;
		Apply(t, t.start);
	}

	static void Apply(Tween t, Vector3 value)
	{
		if (t.scale)
			t.target.transform.localScale = value;
		else
			t.target.transform.position = value;
	}

	static void Run()
	{
		foreach (Tween t in new List<Tween>(tweens))
		{
			if (t.target == null)
			{
				tweens.Remove(t);
				continue;
			}
			t.elapsed += Time.deltaTime;
			if (!t.begun)
			{
				if (t.elapsed < t.delay)
					continue;
				Begin(t);
			}
			float p = t.time <= 0 ? 1f : Mathf.Clamp01((t.elapsed - t.delay) / t.time);
			float k = Ease(t.ease, p);
			Apply(t, t.start + (t.end - t.start) * k);
			if (p >= 1f)
			{
				Apply(t, t.end);
				tweens.Remove(t);
			}
		}
	}

	static float Ease(EaseType ease, float p)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.linear:
				return p;
			case EaseType.easeOutExpo:
				return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
			case EaseType.easeOutBack:
				p -= 1f;
				return p * p * ((s + 1) * p + s) + 1f;
			case EaseType.easeInOutBack:
				float s2 = s * 1.525f;
				p *= 2f;
				if (p < 1f)
					return 0.5f * (p * p * ((s2 + 1) * p - s2));
				p -= 2f;
				return 0.5f * (p * p * ((s2 + 1) * p + s2) + 2f);
			default:
				if (p <= 0f || p >= 1f)
					return p;
				return 1f - (float)(Math.Pow(2, -10 * p) * Math.Cos(p * 6 * Math.PI)) * (1f - p);
		}
	}
}
