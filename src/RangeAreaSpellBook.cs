using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Casting on range spell book mode target modeAt will find the target mid-way between the caster and target
/// </summary>
public class RangeAreaSpellBook : RangeSpellBook
{
	public enum TargetMode
	{
		MiddleBetweenCasterAndTarget,
		AtTarget,
		AtCaster,
	}

	[SerializeField]
	private TargetMode targetMode;
	[SerializeField] private AreaSpell areaSpellPrefab;

	public override IEnumerator Activate (CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
	{
		tk2dSpriteAnimator animator = castSpellInfo.animator;

		castSpellInfo = GenerateCastSpellInfo (castSpellInfo);
		if (!AbleToCastSpell (castSpellInfo, OnErrorCallBack)) yield break;
		isCoolDowning = true;

		if (delay > 0f)
		{
			yield return new WaitForSeconds (delay);
		}

		OnCastingSpellEvent ();
		
		#region animation trigger
		float animationTriggerTime = 0f;
		if (animator != null && animationName != string.Empty)
		{
			if (animator.GetClipIdByName(animationName) == -1)
			{
				// In case animation name not found
				animationName = string.Empty;
			}
			else
			{
				// Calculate how seconds not play, after animation event triggered
				animationTriggerTime = Time.time;
				yield return StartCoroutine (CoWaitAnimationTriggered(animator, animationName));
				animationTriggerTime = Time.time - animationTriggerTime;
			}
		}
		#endregion

		ShootProjectiles (castSpellInfo);

		#region finish
		// wait end of animation
		if (animator != null && animationName != string.Empty)
		{
			float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
			yield return new WaitForSeconds (animationTime);
		}
		
		// Apply effect on units and friendlies in range
		yield return StartCoroutine (ActivateBaseSpellBook (castSpellInfo, OnErrorCallBack, true));
		#endregion
	}
	protected override void ShootProjectiles(CastSpellInfo castSpellInfo)
	{
		// Every shot flies to its location with no target; the target is handed back once all are
		// fired, so an Aura or Shield lands on it.
		Transform target = castSpellInfo.target;
		InstantiateAndShootProjectile (castSpellInfo);

		// The extra projectiles are spread evenly around the caster in the XZ plane. For example,
		// 4 targets give 90°, 180° and 270° from the first direction.
		float angle = 360f / maxTargetCount;
		for (int i = 1; i < maxTargetCount; i++)
		{
			// This reads spellTargetLocation after the first shot has set it through the override
			// below. The extra shots call the base method, so they keep these rotated points.
			var dir = castSpellInfo.spellTargetLocation - castSpellInfo.caster.position;
			var newTargetPos = castSpellInfo.caster.position +  Quaternion.Euler(0, i * angle, 0) * dir;

			// Each rotated shot gets its own clone, so the first shot's location is not changed.
			var cInfo = castSpellInfo.Clone();
			cInfo.spellTargetLocation = newTargetPos;

			base.InstantiateAndShootProjectile (cInfo);
			cInfo.target = target;
		}
		castSpellInfo.target = target;
	}

	protected override void InstantiateAndShootProjectile(CastSpellInfo info)
	{
		info.spellTargetLocation = GetTargetSpellLocation (info.caster, info.target);
		info.target = null;
		base.InstantiateAndShootProjectile (info);
	}

	private Vector3 GetTargetSpellLocation (Transform caster, Transform nearestTarget)
	{
		switch (targetMode)
		{
		case TargetMode.AtCaster:
			return caster.position;
		case TargetMode.AtTarget:
			// AtTarget and MiddleBetweenCasterAndTarget need a non-null target. AtCaster does not
			// read it.
			return nearestTarget.position;
		case TargetMode.MiddleBetweenCasterAndTarget:
			return GetMiddlePoint(caster, nearestTarget);
		default:
			return Vector3.zero;
		}
	}

	private Vector3 GetMiddlePoint (Transform caster, Transform nearestTarget)
	{
		Vector3 direction = nearestTarget.position - caster.position;
		Vector3 directionNormal = direction.normalized;
		// The point lies half the CastingRange from the caster toward the target, however far the
		// target really is. For example, with range 8 it is 4 units away.
		return caster.position + directionNormal * CastingRange * 0.5f;

	}

	protected override void ApplySpellEffect(Transform target, CastSpellInfo info)
	{
		var areaSpell = ObjectPoolController.Instantiate (areaSpellPrefab.gameObject).GetComponent<BaseSpell>();
		switch (info.spellType)
		{
		case SpellType.Aura:
		case SpellType.Shield:
			// Aura and Shield are parented to the cast's target so they move with it. A cast with no
			// target leaves them at the scene root.
			areaSpell.CachedTransform.parent = info.target;
			areaSpell.CachedTransform.localPosition = Vector3.zero;
			break;
		case SpellType.Wave:
			areaSpell.CachedTransform.position = info.caster.position;
			break;
		default:
			areaSpell.CachedTransform.position = info.spellTargetLocation;
			break;
		}

		info.currentSpell = areaSpell;
		areaSpell.StartCoroutine (areaSpell.Activate (info));
	}
}
