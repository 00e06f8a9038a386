/*
 * Serializable description of one tween step: its kind, vector or float endpoints, animation name
 * and duration.
 */
using UnityEngine;

[System.Serializable]
public class TweenInfo
{
	public enum Type
	{
		Move,
		Rotate,
		Scale,
		FadeIn,
		FadeOut,
		Stay,
		Animate
	}

	public string name;
	public int id;
	public Type tweenType;

	public Vector3 tweenVectorFrom;
	public Vector3 tweenVectorTo;

	public float tweenValueFrom;
	public float tweenValueTo;

	public string animName;

	public float duration;
}
