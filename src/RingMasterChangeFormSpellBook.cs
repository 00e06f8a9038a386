/*
 * Runs a melee-style spell as a coroutine. It checks castability, starts cooldown and waits the
 * delay, then syncs with the caster's animation trigger. It rolls to spawn and run the spell
 * effect, waits out the rest of the clip, then runs the base book's completion and any chained
 * book.
 */
using UnityEngine;
using System.Collections;
using System;

public class RingMasterChangeFormSpellBook : MeleeSpellBook {
	// FIELDS ==================================================================
	[SerializeField]
	private tk2dSprite bossSprite;

    // ACTIVATE ================================================================
	public override IEnumerator Activate(
		CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		// With selfCast the caster becomes the target. The target is read before
		// GenerateCastSpellInfo, so it comes from the incoming info.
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
				// Clearing the field makes this cast and later ones skip both animation waits when
				// the clip is missing.
				animationName = string.Empty;
			} else {
				animationTriggerTime = Time.time;
				yield return StartCoroutine(
					CoWaitAnimationTriggered(animator, animationName)
				);
				// This now holds the seconds spent waiting for the trigger, and the later wait is
				// the clip length minus it. For example, a 1.2 s clip triggered after 0.4 s waits
				// 0.8 s more.
				animationTriggerTime = Time.time - animationTriggerTime;
			}
		}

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
	}
}
