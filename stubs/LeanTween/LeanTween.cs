// Stand-in for the LeanTween library: the static tweening API, advanced each frame by a self-created updater.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens are kept in creation order and advanced by a hidden updater behaviour, made on the first
/// call; when it has been destroyed (e.g. every scene object at once), the old tweens are dropped
/// and a new updater is made. A tween whose GameObject is destroyed is dropped silently.
/// Completion callbacks run from the updater after the tween is removed, so never inside the call
/// that created the tween; a duration of 0 or less ends on the next update with the end value.
/// Hashtable options: "ease" (LeanTweenType or AnimationCurve), "delay" (seconds), "onComplete"
/// (a method name, sent like SendMessage to "onCompleteTarget" or else to the tweened object, or an
/// Action), "loopType" pingPong with "repeat" (one-way passes, -1 = until cancelled).
/// "useEstimatedTime" is accepted and runs on the same clock: the engine has no time scale.
/// Methods taking a Hashtable return the tween's id; the others return the LTDescr.
/// </summary>
public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenUpdater updater;
	static int nextId;

	public static int move(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, optional, to, () => t.position, v => t.position = v).uniqueId;
	}

	public static int moveLocalY(GameObject gameObject, float to, float time, Hashtable optional)
	{
		return MoveLocalAxis(gameObject, to, time, optional, 1).uniqueId;
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return MoveLocalAxis(gameObject, to, time, null, 1);
	}

	static LTDescr MoveLocalAxis(GameObject gameObject, float to, float time, Hashtable optional, int axis)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, optional, new Vector3(to, 0f, 0f),
			() => new Vector3(t.localPosition[axis], 0f, 0f),
			v => { Vector3 p = t.localPosition; p[axis] = v.x; t.localPosition = p; });
	}

	public static int moveLocalZ(GameObject gameObject, float to, float time, Hashtable optional)
	{
		return MoveLocalAxis(gameObject, to, time, optional, 2).uniqueId;
	}

	/// <summary>World euler angles, each axis the shortest way.</summary>
	public static int rotate(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		LTDescr tween = Add(gameObject, time, optional, to, () => t.eulerAngles, v => t.eulerAngles = v);
		tween.shortestAngles = true;
		return tween.uniqueId;
	}

	/// <summary>The world euler angle z, from its current value to the one given.</summary>
	public static int rotateZ(GameObject gameObject, float to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, optional, new Vector3(to, 0f, 0f),
			() => new Vector3(t.eulerAngles.z, 0f, 0f),
			v => { Vector3 e = t.eulerAngles; e.z = v.x; t.eulerAngles = e; }).uniqueId;
	}

	public static int scale(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, optional, to, () => t.localScale, v => t.localScale = v).uniqueId;
	}

	public static int scaleY(GameObject gameObject, float to, float time, Hashtable optional)
	{
		return ScaleAxis(gameObject, to, time, optional, 1);
	}

	/// <summary>With the punch ease, localScale.z swings out by to and settles back to its start.</summary>
	public static int scaleZ(GameObject gameObject, float to, float time, Hashtable optional)
	{
		return ScaleAxis(gameObject, to, time, optional, 2);
	}

	static int ScaleAxis(GameObject gameObject, float to, float time, Hashtable optional, int axis)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, optional, new Vector3(to, 0f, 0f),
			() => new Vector3(t.localScale[axis], 0f, 0f),
			v => { Vector3 s = t.localScale; s[axis] = v.x; t.localScale = s; }).uniqueId;
	}

	/// <summary>Calls onUpdate with the tweened value every update; the last call passes to.</summary>
	public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
	{
		return Value(gameObject, onUpdate, from, to, time, null);
	}

	public static int value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time, Hashtable optional)
	{
		return Value(gameObject, onUpdate, from, to, time, optional).uniqueId;
	}

	static LTDescr Value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time, Hashtable optional)
	{
		LTDescr tween = Add(gameObject, time, optional, new Vector3(to, 0f, 0f), null, v => onUpdate(v.x));
		tween.from = new Vector3(from, 0f, 0f);
		return tween;
	}

	/// <summary>Calls back once after delay seconds; bound to no object, so no cancel stops it.</summary>
	public static LTDescr delayedCall(float delay, Action callback)
	{
		return delayedCall(null, delay, callback);
	}

	/// <summary>Calls back once after delay seconds unless cancel(gameObject) comes first.</summary>
	public static LTDescr delayedCall(GameObject gameObject, float delay, Action callback)
	{
		LTDescr tween = Add(gameObject, 0f, null, Vector3.zero, null, null);
		tween.delay = delay;
		tween.onComplete = callback;
		return tween;
	}

	/// <summary>Sends the message methodName to gameObject after delay seconds unless cancel(gameObject) comes first.</summary>
	public static int delayedCall(GameObject gameObject, float delay, string methodName, Hashtable optional)
	{
		LTDescr tween = Add(gameObject, 0f, optional, Vector3.zero, null, null);
		tween.delay = delay;
		tween.onCompleteMethod = methodName;
		return tween.uniqueId;
	}

	/// <summary>Stops every tween and delayed call bound to gameObject, without callbacks.</summary>
	public static void cancel(GameObject gameObject)
	{
		DropIfUpdaterGone();
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (tween.bound && ReferenceEquals(tween.target, gameObject)) Remove(tween);
		}
	}

	/// <summary>Stops the live tween with that id on gameObject, without callbacks; other ids do nothing.</summary>
	public static void cancel(GameObject gameObject, int uniqueId)
	{
		DropIfUpdaterGone();
		LTDescr tween = tweens.Find(x => x.uniqueId == uniqueId && x.bound && ReferenceEquals(x.target, gameObject));
		if (tween != null) Remove(tween);
	}

	/// <summary>Whether any tween or delayed call is bound to gameObject.</summary>
	public static bool isTweening(GameObject gameObject)
	{
		DropIfUpdaterGone();
		return tweens.Exists(x => x.bound && ReferenceEquals(x.target, gameObject));
	}

	static LTDescr Add(GameObject gameObject, float time, Hashtable optional, Vector3 to,
		Func<Vector3> readStart, Action<Vector3> apply)
	{
		if (updater == null)
		{
			tweens.Clear();
			updater = new GameObject("LeanTween").AddComponent<LeanTweenUpdater>();
		}
		LTDescr tween = new LTDescr(nextId++, gameObject, time);
		tween.to = to;
		tween.readStart = readStart;
		tween.apply = apply;
		if (optional != null) ReadOptions(tween, optional);
		tweens.Add(tween);
		return tween;
	}

	static void ReadOptions(LTDescr tween, Hashtable optional)
	{
		object ease = optional["ease"];
		if (ease is AnimationCurve) tween.curve = (AnimationCurve)ease;
		else if (ease is LeanTweenType) tween.ease = (LeanTweenType)ease;
		if (optional["delay"] != null) tween.delay = Convert.ToSingle(optional["delay"]);
		object onComplete = optional["onComplete"];
		if (onComplete is string) tween.onCompleteMethod = (string)onComplete;
		else if (onComplete is Action) tween.onComplete = (Action)onComplete;
		tween.onCompleteTarget = optional["onCompleteTarget"] as GameObject;
		if (optional["loopType"] is LeanTweenType && (LeanTweenType)optional["loopType"] == LeanTweenType.pingPong)
		{
			tween.pingPong = true;
			tween.repeat = optional["repeat"] != null ? Convert.ToInt32(optional["repeat"]) : -1;
		}
	}

	static void DropIfUpdaterGone()
	{
		if (updater == null) tweens.Clear();
	}

	static void Remove(LTDescr tween)
	{
		tween.done = true;
		tweens.Remove(tween);
	}

	/// <summary>One update of every tween that exists now; tweens made by callbacks start next update.</summary>
	internal static void Advance(float deltaTime)
	{
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (tween.done) continue;
			if (tween.bound && tween.target == null)
			{
				Remove(tween);
				continue;
			}
			tween.elapsed += deltaTime;
			if (tween.elapsed < tween.delay) continue;
			if (!tween.started) tween.Start();

			// Progress in one-way passes: a plain tween makes one, pingPong makes repeat (or endless).
			int passLimit = tween.pingPong ? tween.repeat : 1;
			float passes = tween.time > 0f ? (tween.elapsed - tween.delay) / tween.time : 1f;
			bool finished = tween.time <= 0f || (passLimit >= 0 && passes >= passLimit);
			if (finished && tween.time > 0f) passes = passLimit;
			int pass = (int)passes;
			float t = passes - pass;
			if (pass % 2 == 1) t = 1f - t;

			if (tween.apply != null) tween.apply(tween.ValueAt(t));
			if (finished)
			{
				Remove(tween);
				Complete(tween);
			}
		}
	}

	static void Complete(LTDescr tween)
	{
		if (tween.onComplete != null) tween.onComplete();
		if (tween.onCompleteMethod == null) return;
		GameObject receiver = ReferenceEquals(tween.onCompleteTarget, null) ? tween.target : tween.onCompleteTarget;
		if (receiver != null) receiver.SendMessage(tween.onCompleteMethod);
	}
}

/// <summary>The hidden behaviour that advances LeanTween every frame.</summary>
class LeanTweenUpdater : MonoBehaviour
{
	void Update()
	{
		LeanTween.Advance(Time.deltaTime);
	}
}
