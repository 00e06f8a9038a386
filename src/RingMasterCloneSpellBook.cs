/*
 * Casts a spell as a coroutine that gates on AbleToCastSpell, marks cooldown and waits the
 * configured delay. It then times the effect against the caster's animation clip before handing
 * off to the base book and an optional chained book.
 */
using UnityEngine;
using System.Collections;
using System;

public class RingMasterCloneSpellBook : MeleeSpellBook {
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

		// The effect spawns, and OnCastingSpellEvent fires, only when the hitProbability roll
		// succeeds. Otherwise the cast still completes through the base book.
		if (GOKHelper.TrueOrFalse(hitProbability)) {
			BaseSpellEffect spellEffect = InstantiateAndInit(spellEffectPrefab, target);
			OnCastingSpellEvent();
			yield return StartCoroutine(spellEffect.Activate(castSpellInfo));
		}

		if (animator != null && animationName != string.Empty) {
			float animationTime =
				Helper.ClipLength(animator, animationName) - animationTriggerTime;
			yield return new WaitForSeconds(animationTime);
		}

		// Unity's overloaded equality makes a destroyed component compare equal to null, so the
		// completion steps are skipped if this book was destroyed during the waits.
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
				// The pooled chain book is returned to the pool 30 seconds after its Activate
				// finishes. The null check covers the case where it is already gone.
				LeanTween.delayedCall(30, () => {
					if (spellBook != null) {
						ObjectPoolController.Destroy(spellBook.gameObject);
					}
				});
			}
		}
	}
}
