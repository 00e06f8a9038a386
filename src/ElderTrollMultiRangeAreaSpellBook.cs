using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// A boss barrage: rounds of bufferedProjectileCount projectiles, each landing on one of
/// GetSpellHitLocations with a red warning circle, until maxTargetCount are fired.
/// </summary>
public class ElderTrollMultiRangeAreaSpellBook : MultiRangeAreaSpellBook
{
	#region Inspector
	/// <summary>
	/// Shots a round.
	/// </summary>
	[SerializeField]
	protected int bufferedProjectileCount = 1;
	/// <summary>
	/// Damage radius of an impact, also the least spacing of two impacts.
	/// </summary>
	[SerializeField]
	protected float projectileDamageArea = 5f;
	[SerializeField]
	protected bool showRedCircle = true;
	/// <summary>
	/// Each shot waits for the trigger frame of the cast clip; otherwise it waits the pace.
	/// </summary>
	[SerializeField]
	protected bool useEffectOnTrigger;
	/// <summary>
	/// The pace before shot j is shootProjectilePace at j; otherwise a random wait.
	/// </summary>
	[SerializeField]
	protected bool useCurve;
	[SerializeField]
	protected AnimationCurve shootProjectilePace = null;
	[SerializeField]
	protected float maxWaitTimeBetweenProjectile = 1f;
	[SerializeField]
	protected string projectileSpawnSound = string.Empty;
	[SerializeField]
	protected string animAfterCastProjectiles = string.Empty;
	#endregion

	public override IEnumerator Activate(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		tk2dSpriteAnimator animator = castSpellInfo.animator;
		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) yield break;
		isCoolDowning = true;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		EnemyController boss = castSpellInfo.caster.GetComponent<EnemyController>();
		int castRound = maxTargetCount / bufferedProjectileCount;
		for (int i = 0; i < castRound; i++)
		{
			BetterList<Vector3> hitLocations = GetSpellHitLocations(bufferedProjectileCount, castSpellInfo, projectileDamageArea);
			for (int j = 0; j < hitLocations.size; j++)
			{
				Vector3 targetPos = hitLocations[j];
				float animHitTriggerTime = 0f;
				if (useEffectOnTrigger)
				{
					animHitTriggerTime = Time.time;
					yield return StartCoroutine(CoWaitAnimationTriggered(animator, animationName));
					animHitTriggerTime = Time.time - animHitTriggerTime;
				}
				else if (animationName.Length > 0)
				{
					animator.Stop();
					animator.Play(animationName);
				}

				CastSpellInfo newInfo = castSpellInfo.Clone();
				newInfo.spellTargetLocation = targetPos;
				newInfo.areaOfEffect = projectileDamageArea;
				newInfo.target = null;
				Vector3 projectileInitPos = GetProjectileInitPos(newInfo);
				VectorScaleTween redCircle = showRedCircle ? ShowRedCircle(targetPos, boss, 0.15f) : null;
				if (boss != null)
				{
					boss.SetFacingScale(targetPos);
				}

				if (!useEffectOnTrigger)
				{
					yield return new WaitForSeconds(useCurve ?
						shootProjectilePace.Evaluate(j) :
						UnityEngine.Random.Range(Helper.ClipLength(animator, animationName), maxWaitTimeBetweenProjectile));
				}
				MainController.PlayAudio_SoundEffect(projectileSpawnSound);
				BulletController projectile = ApplyInstantiateAndShootProjectile(newInfo, projectileTravelSpeed, projectileInitPos);
				OnCastingSpellEvent();
				if (useEffectOnTrigger)
				{
					yield return new WaitForSeconds(Helper.ClipLength(animator, animationName) - animHitTriggerTime);
				}
				if (redCircle != null)
				{
					// The circle shrinks away over the flight.
					redCircle.TweenRadius(0.01f, GetDuration(projectileTravelSpeed, 0f, projectileInitPos, targetPos, true), projectile);
				}
			}
			if (animAfterCastProjectiles.Length > 0)
			{
				animator.Stop();
				animator.Play(animAfterCastProjectiles);
			}
		}

		if (this != null)
		{
			yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
		}
	}

	/// <summary>
	/// Up to bufferedProjectileCount random points within areaOfEffect of the target (or
	/// spellTargetLocation), at least projectileDamageArea apart.
	/// </summary>
	protected virtual BetterList<Vector3> GetSpellHitLocations(int bufferedProjectileCount, CastSpellInfo castSpellInfo, float projectileDamageArea)
	{
		Vector3 center = castSpellInfo.target != null ? castSpellInfo.target.position : castSpellInfo.spellTargetLocation;
		BetterList<Vector3> hitLocations = new BetterList<Vector3>();
		// Tries are capped, as a small area may not hold them all apart.
		for (int tries = 0; hitLocations.size < bufferedProjectileCount && tries < 100; tries++)
		{
			Vector2 offset = UnityEngine.Random.insideUnitCircle * castSpellInfo.areaOfEffect;
			Vector3 location = center + new Vector3(offset.x, 0, offset.y);
			bool apart = true;
			foreach (Vector3 hitLocation in hitLocations)
			{
				if (Vector3.Distance(hitLocation, location) < projectileDamageArea)
				{
					apart = false;
				}
			}
			if (apart)
			{
				hitLocations.Add(location);
			}
		}
		return hitLocations;
	}

	/// <summary>
	/// A red circle at pos that grows to projectileDamageArea in duration seconds.
	/// </summary>
	protected VectorScaleTween ShowRedCircle(Vector3 pos, EnemyController boss, float duration)
	{
		Vectrosity.VectorLine line = SelfCreatedSingleton<CircleRangeFactory>.Instance.CreateEllipse("line", 0.01f, Color.red, 40, null);
		line.vectorObject.transform.position = pos;
		VectorScaleTween lineTween = line.vectorObject.AddComponent<VectorScaleTween>();
		lineTween.Init(line, 0.01f, boss);
		lineTween.TweenRadius(projectileDamageArea, duration);
		return lineTween;
	}

	/// <summary>
	/// For projectiles from the top: above the landing point, offset away from the caster's side;
	/// otherwise the caster's shoot point.
	/// </summary>
	protected Vector3 GetProjectileInitPos(CastSpellInfo info)
	{
		if (projectileType != ProjectileInfo.Type.MoveStraightFromTop)
		{
			return GetInitPos(info, CAST_SPELL_POS, SHOOT_POS);
		}
		return info.spellTargetLocation + GetSpawnOnTopProjectileOffset(info, IsTargetAtRight(info));
	}

	/// <summary>
	/// Returns a finished chain book to the pool 5 seconds later.
	/// </summary>
	protected void OnCastingSpellDoneEventHandler(BaseSpellBook spellbook)
	{
		spellbook.OnCastingSpellDone -= OnCastingSpellDoneEventHandler;
		LeanTween.delayedCall(5, () =>
		{
			if (spellbook != null)
			{
				ObjectPoolController.Destroy(spellbook.gameObject);
			}
		});
	}
}
