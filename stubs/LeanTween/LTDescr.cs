// Stand-in for the LeanTween library: LTDescr, one running tween.
using System;
using UnityEngine;

/// <summary>
/// A tween of a value packed in a Vector3 (single floats in x). The start value is read through
/// readStart when the tween starts, after its delay; value tweens keep the from given.
/// </summary>
public class LTDescr
{
	public int uniqueId { get; private set; }

	internal GameObject target;
	internal bool bound;
	internal float delay;
	internal float time;
	internal float elapsed;
	internal bool started;
	internal bool done;

	internal Vector3 from;
	internal Vector3 to;
	internal Func<Vector3> readStart;
	internal Action<Vector3> apply;
	internal bool shortestAngles;

	internal LeanTweenType ease = LeanTweenType.linear;
	internal AnimationCurve curve;
	internal bool pingPong;
	internal int repeat = -1;

	internal Action onComplete;
	internal string onCompleteMethod;
	internal GameObject onCompleteTarget;

	const float BackOvershoot = 1.70158f;

	internal LTDescr(int id, GameObject target, float time)
	{
		uniqueId = id;
		this.target = target;
		bound = target != null;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		curve = null;
		return this;
	}

	internal void Start()
	{
		started = true;
		if (readStart == null) return;
		from = readStart();
		if (shortestAngles)
		{
			to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x),
				from.y + Mathf.DeltaAngle(from.y, to.y),
				from.z + Mathf.DeltaAngle(from.z, to.z));
		}
	}

	/// <summary>The value at position t (0 = start, 1 = end) of a pass.</summary>
	internal Vector3 ValueAt(float t)
	{
		if (curve != null) return from + (to - from) * curve.Evaluate(t);
		if (ease == LeanTweenType.punch) return from + to * Punch(t);
		if (t >= 1f) return to;
		return from + (to - from) * Ease(t);
	}

	float Ease(float t)
	{
		float u = t - 1f;
		switch (ease)
		{
			case LeanTweenType.notUsed:
			case LeanTweenType.linear: return t;
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return 1f - u * u;
			case LeanTweenType.easeInQuint: return t * t * t * t * t;
			case LeanTweenType.easeOutQuint: return 1f + u * u * u * u * u;
			case LeanTweenType.easeInBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
			case LeanTweenType.easeOutBack: return 1f + u * u * ((BackOvershoot + 1f) * u + BackOvershoot);
			default: throw new NotSupportedException("LeanTween stand-in: ease " + ease + " is not played");
		}
	}

	/// <summary>Swings out to the full offset at t = 1/6, then sways back and forth, settling at 0.</summary>
	static float Punch(float t)
	{
		return Mathf.Sin(3f * Mathf.PI * t) * Mathf.Min(1f, 1.2f * (1f - t));
	}
}
