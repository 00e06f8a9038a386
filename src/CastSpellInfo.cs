using UnityEngine;

/// <summary>
/// What one cast is about: who casts, at whom or where, and the book's settings that
/// BaseSpellBook.GenerateCastSpellInfo copies in.
/// </summary>
public class CastSpellInfo
{
	public Transform caster;
	public Transform target;
	public tk2dSpriteAnimator animator;
	/// <summary>
	/// The ground point aimed at when there is no target.
	/// </summary>
	public Vector3 spellTargetLocation;
	/// <summary>
	/// Projectile spawn point; Vector3.zero means unset, and the caster's position is used.
	/// </summary>
	public Vector3 initPos;
	/// <summary>
	/// The side the spell hits: the Enemy or the Player layer.
	/// </summary>
	public LayerMask respondingLayer;
	/// <summary>
	/// Units already hit in this cast and its chain; the range books skip them.
	/// </summary>
	public BetterList<Transform> chainTargets;
	public float areaOfEffect;
	public SpellType spellType;
	public BaseSpell currentSpell;
	public bool selfCast;

	/// <summary>
	/// A shallow copy: chainTargets stays shared by the whole cast.
	/// </summary>
	public CastSpellInfo Clone()
	{
		return (CastSpellInfo)MemberwiseClone();
	}
}
