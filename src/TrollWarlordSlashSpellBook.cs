/*
 * Performs the boss's slash. After the cast check and delay the boss is made unattackable and the
 * casting event fires. The effect is synced to the animation trigger, then the rest of the clip
 * and an optional extraAnim play before base completion and any chained book. Attackability is
 * restored as the last step.
 */
using UnityEngine;
using System.Collections;
using System;

public class TrollWarlordSlashSpellBook : MeleeSpellBook {
	// ACTIVATE ================================================================
	public override IEnumerator Activate(
		CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		Transform target = null;
		if (selfCast) {
			castSpellInfo.target = castSpellInfo.caster;
		}
		target = castSpellInfo.target;
		tk2dSpriteAnimator animator = castSpellInfo.animator;
		
		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) { yield break; }
		if (coolDown > 0) { isCoolDowning = true; }
		if (delay > 0) { yield return new WaitForSeconds(delay); }

		// The boss is fetched only after the delay, so a cast refused by AbleToCastSpell returns
		// before attackability is touched.
		EnemyController boss = castSpellInfo.caster.
			GetComponent<EnemyController>();
		boss.ModIsUnitAttackAble = false;
		
		OnCastingSpellEvent();
		
		float animationTriggerTime = 0;
		if (animator != null && animationName != string.Empty) {
			if (animator.GetClipIdByName(animationName) == -1) {
				animationName = string.Empty;
			} else {
				animationTriggerTime = Time.time;
				yield return StartCoroutine(
					CoWaitAnimationTriggered(animator, animationName)
				);
				animationTriggerTime = Time.time - animationTriggerTime;
			}
		}
		
		if (GOKHelper.TrueOrFalse(hitProbability)) {
			BaseSpellEffect spellEffect = InstantiateAndInit(spellEffectPrefab, target);
			yield return StartCoroutine(spellEffect.Activate(castSpellInfo));
		}
		
		if (animator != null && animationName != string.Empty) {
			float animationTime =
				Helper.ClipLength(animator, animationName) - animationTriggerTime;
			yield return new WaitForSeconds(animationTime);
			// extraAnim plays only when the main clip exists, and the coroutine waits its full
			// clip length.
			if (extraAnim != string.Empty){
				animator.Play(extraAnim);
				yield return new WaitForSeconds(Helper.ClipLength(animator, extraAnim));
			}
		}
		
		if (this != null) {
			yield return StartCoroutine(
				ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true)
			);
			
			if (chainSpellBook != null) {
				BaseSpellBook spellBook =
					ObjectPoolController.Instantiate(
					chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
				yield return StartCoroutine(spellBook.Activate
				                            (castSpellInfo, OnErrorCallBack));
				LeanTween.delayedCall(30, () => {
					if (spellBook != null) {
						ObjectPoolController.Destroy(spellBook.gameObject);
					}
				});
			}
		}
		// This sits outside the this != null block, so it runs even when the book was destroyed
		// during the waits.
		boss.ModIsUnitAttackAble = true;
	}
}
