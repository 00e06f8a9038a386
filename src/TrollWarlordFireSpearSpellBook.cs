/*
 * Fires a barrage of projectiles from the boss at random enabled followers, or at the summoner
 * when none are enabled, in rounds of bufferedProjectileCount shots. Each shot clones the cast
 * info with the chosen position and projectileDamageArea. It can show a shrinking red circle for
 * the projectile's flight, and it is paced by the animation trigger or by a curve or random wait.
 * After all rounds the base book completes, the boss's animation name is cleared, and a chained
 * book may run.
 */
using UnityEngine;
using System.Collections;
using System;

public class TrollWarlordFireSpearSpellBook : ElderTrollMultiRangeAreaSpellBook {

    // ACTIVATE ================================================================
	public override IEnumerator Activate(
		CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		EnemyController boss = castSpellInfo.caster.
			GetComponent<EnemyController>();
		tk2dSpriteAnimator animator = castSpellInfo.animator;
		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) { yield break; }
		// The boss is unattackable during the barrage; the completion path at the end re-enables
		// it, and a refused cast leaves it as it was.
		boss.ModIsUnitAttackAble = false;
		isCoolDowning = true;
		if (delay > 0) { yield return new WaitForSeconds(delay); }

		if (selfCast) {castSpellInfo.spellTargetLocation = castSpellInfo.caster.position;}
		// Integer division drops leftovers: maxTargetCount 10 with 3 per round gives 3 rounds and
		// 9 projectiles.
		int castRound = maxTargetCount/ bufferedProjectileCount;
		for (int i = 0; i < castRound; i++){
			animator.Stop();
			float duration = 0;
			for(int j = 0; j < bufferedProjectileCount; j++){
				PlayerController targetUnit =
					GetTargetUnit(PlayerController.EnabledFollowers, SummonerController.Get);
				// Wait for animation trigger event to be activate, then shoot now,
				// but may be delay by maximum maxWaitTimeBetweenProjectile second
				float animHitTriggerTime = 0;
				if (useEffectOnTrigger) {
					animHitTriggerTime = Time.time;
					yield return StartCoroutine(
						CoWaitAnimationTriggered(animator, 
						animationName));
					animHitTriggerTime = Time.time - animHitTriggerTime;
				} else if (animationName.Length > 0) {
					animator.Stop();
					animator.Play(animationName);
				}
				Vector3 targetPos = targetUnit.CachedTransform.position;
				CastSpellInfo newInfo = castSpellInfo.Clone();
				newInfo.spellTargetLocation = targetPos;
				newInfo.areaOfEffect = projectileDamageArea;
				// Clearing target leaves spellTargetLocation, the unit's position when it was
				// chosen, as the clone's only aim.
				newInfo.target = null;
				VectorScaleTween redCircle = null;
				Vector3 firstProjectileInitPos = GetProjectileInitPos(newInfo);
				if (showRedCircle){					
					duration = GetDuration(projectileTravelSpeed, projectileHeight*0.5f, firstProjectileInitPos, targetPos, true);
					redCircle = ShowRedCircle(targetPos, boss, 0.15f);
				}
				boss.SetFacingScale(targetPos);
				if (!useEffectOnTrigger) {
					// With useCurve the pace is the curve evaluated at shot index j. Otherwise it
					// is a random wait between the clip length and maxWaitTimeBetweenProjectile.
					float pace = useCurve ?
						shootProjectilePace.Evaluate(j) :
						UnityEngine.Random.Range(
							Helper.ClipLength(animator, animationName),
							maxWaitTimeBetweenProjectile);
					yield return new WaitForSeconds(pace);
				}
				MainController.PlayAudio_SoundEffect(projectileSpawnSound);
				BulletController projectile = ApplyInstantiateAndShootProjectile(newInfo,
				                                                                projectileTravelSpeed, firstProjectileInitPos);
				OnCastingSpellEvent();
				if (useEffectOnTrigger) {
					yield return new WaitForSeconds(
						Helper.ClipLength(animator, animationName) - animHitTriggerTime);
				}
				if (showRedCircle){
					duration = GetDuration(projectileTravelSpeed, projectileHeight*0.5f, firstProjectileInitPos, targetPos, true);
					// The circle shrinks to 0.01 over the computed flight duration. redCircle is
					// only assigned when showRedCircle is on, which matches this check.
					redCircle.TweenRadius(0.01f, duration, projectile);
				}
				// A 1 second pause follows the last shot of each round, before the after-cast
				// animation plays.
				if (j == bufferedProjectileCount - 1){
					yield return new WaitForSeconds(1f);
				}
			}	
			if (animAfterCastProjectiles.Length > 0) {
				animator.Stop();
				animator.Play(animAfterCastProjectiles);
			}
		}
		
		if (this != null) {
			yield return StartCoroutine(
				ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true)
				);
			boss.ForceClearAnimName();
			boss.ModIsUnitAttackAble = true;
			if (chainSpellBook != null) {
				BaseSpellBook spellBook =
					ObjectPoolController.Instantiate(
						chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
				yield return StartCoroutine(spellBook.Activate
				                            (castSpellInfo, OnErrorCallBack));
				// The chain book is not scheduled for pool release here. Instead, this book
				// subscribes to its OnCastingSpellDone after its Activate returns.
				spellBook.OnCastingSpellDone += OnCastingSpellDoneEventHandler;
			}
		}
	}
	
	/// <summary>
	/// Returns a random entry of PlayerController.EnabledFollowers when the given list is non-null
	/// and non-empty, and otherwise returns defaultTarget.
	/// </summary>
	private PlayerController GetTargetUnit(BetterList<PlayerController> followers, PlayerController defaultTarget)	{
		if (followers != null && followers.size > 0) {
			return	PlayerController.EnabledFollowers[GOKHelper.RandomRange(0, followers.size)];
		}
		return defaultTarget;
	}
}
