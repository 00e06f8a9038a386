/*
 * Runs a melee spell cast as one coroutine: it resolves the target, checks castability, waits out
 * any delay, plays the caster's animation, rolls hitProbability to spawn and run a spell effect on
 * the target, then waits for the rest of the animation. After that it runs the base spell book
 * logic and, if one is set, a pooled chain spell book with the same cast info.
 */
using System;
using System.Collections;
using UnityEngine;
    
public class MeleeSpellBook : BaseSpellBook {
    [SerializeField]
    protected string extraAnim = string.Empty;

    public override IEnumerator Activate(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack) {
        Transform target = null;

        if (selfCast) {
            castSpellInfo.target = castSpellInfo.caster;
        }

        // The target and animator are read before GenerateCastSpellInfo replaces castSpellInfo,
        // and after selfCast has redirected the target to the caster.
        target = castSpellInfo.target;

        tk2dSpriteAnimator animator = castSpellInfo.animator;

        castSpellInfo = GenerateCastSpellInfo(castSpellInfo);

        if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) {
            yield break;
        }

        if (coolDown > 0)
            isCoolDowning = true;

        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        OnCastingSpellEvent();

        // Animation
        float animationTriggerTime = 0;

        if (animator != null && animationName != string.Empty) {
            if (animator.GetClipIdByName(animationName) == -1) {
                // Clearing the field skips the later animation wait, and it also skips the
                // animation on every later cast by this book.
                animationName = string.Empty;
            } else {
                animationTriggerTime = Time.time;
                yield return StartCoroutine(CoWaitAnimationTriggered(animator, animationName));
                animationTriggerTime = Time.time - animationTriggerTime;
            }
        }

        // Activate base spell (fx)
        if (GOKHelper.TrueOrFalse(hitProbability)) {
            BaseSpellEffect spellEffect = InstantiateAndInit(spellEffectPrefab, target);
            yield return StartCoroutine(spellEffect.Activate(castSpellInfo));
        }
        
        // Wait until animation finished
        if (animator != null && animationName != string.Empty) {
            // Subtracts the time already spent waiting for the trigger: for a 1.0 s clip triggered
            // after 0.4 s, this waits 0.6 s.
            float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
            yield return new WaitForSeconds(animationTime);

            if (extraAnim != string.Empty) {
                animator.Play(extraAnim);
                yield return new WaitForSeconds(Helper.ClipLength(animator, extraAnim));
            }
        }
        
        // Unity's null check stops the cast here if this book was destroyed during the waits.
        if (this != null) {
            yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));

            if (chainSpellBook != null) {
                BaseSpellBook spellBook = ObjectPoolController.Instantiate(chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
                yield return StartCoroutine(spellBook.Activate(castSpellInfo, OnErrorCallBack));

                // The pooled chain book is returned to the pool 30 seconds later, unless it has
                // already been destroyed.
                LeanTween.delayedCall(30, () => {
                    if (spellBook != null)
                        ObjectPoolController.Destroy(spellBook.gameObject);
                });
            }
        }
    }
}
