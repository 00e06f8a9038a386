/*
 * Runs a melee spell coroutine whose target comes from GetTarget rather than selfCast. It fires
 * OnCastingSpellEvent right after the delay, before the animation wait and whether or not the
 * hitProbability roll spawns the effect. The rest follows the trigger wait, effect, remaining clip
 * time and base completion, then an optional pooled chain book released after 30 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class TrollWarlordPreEmptiveSpellbook : MeleeSpellBook {
    // ACTIVATE ================================================================
	public override IEnumerator Activate(
		CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		// The chosen target is written into the info before GenerateCastSpellInfo and also kept
		// locally for InstantiateAndInit.
		Transform target = GetTarget(castSpellInfo);
		castSpellInfo.target = target;
		tk2dSpriteAnimator animator = castSpellInfo.animator;

		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) { yield break; }
		if (coolDown > 0) { isCoolDowning = true; }
		if (delay > 0) { yield return new WaitForSeconds(delay); }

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

		// If the clip was missing, animationName was cleared above and this wait is skipped.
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
