/*
 * Makes a boss leap totalJumpRound times, each time toward a point aimLeapDist along the flat
 * direction to the nearest non-Tanker player. Each round it marks the landing spot with a red
 * ellipse that grows and later shrinks, and plays the channeling clip. It then tweens the boss
 * there over the length of the attack clip and spawns the area spell when that clip fires its
 * trigger. The boss stays unattackable from a passed cast check until the base spell book
 * finishes. If a chain spell book is set, a pooled copy of it runs next.
 */
using UnityEngine;
using System.Collections;
using System;

public class MorgukLeapStunSpellBook : BossAreaSpellBook
{
    [SerializeField]
    AnimationCurve leapTweenType=null;
    [SerializeField]
    Vector3[] spellLocations=null;
    [SerializeField]
    bool isPowerfulVersion;

    [SerializeField]
    float aimLeapDist = 40;

    [SerializeField]
    int totalJumpRound = 5;

    //--------
    // methods
    //--------
    Vector3 GetTargetPos(CastSpellInfo castSpellInfo, Vector3 bossPos)
    {
        PlayerController[] nearByPlayers = GOKHelper.GetNearByPlayers(100, bossPos);

        // find the nearest player is not tanker
        if (nearByPlayers != null && nearByPlayers.Length > 0)
        {
            // Compared as squared distances; the check below against 100 skips players within 10
            // units of the boss.
            float nearestDist = Mathf.Infinity;
            PlayerController target = null;
            for (int i = 0; i < nearByPlayers.Length; i++)
            {
                PlayerController player = nearByPlayers[i];
                if (player.classType == PlayerController.ClassType.Tanker)
                    continue;

                float dist = (player.CachedTransform.position - bossPos).sqrMagnitude;
                if (dist < nearestDist && dist > 100)
                {
                    nearestDist = dist;
                    target = player;
                }
            }

            // if found a player that is not tanker
            if (target)
            {
                // Example: boss at (0,0,0), player at (30,5,40) gives the direction (0.6,0,0.8),
                // so with aimLeapDist 40 the result is (24,0,32); the y comes from bossPos.
                Vector3 toTargetDir = (target.CachedTransform.position.yZeroed() - bossPos.yZeroed()).normalized;
                return bossPos + (toTargetDir * aimLeapDist);
            }
        }
        // Returned when no player is found or every one is a Tanker or within 10 units.
        return Vector3.zero;
    }


    public override IEnumerator Activate(CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
    {
        tk2dSpriteAnimator animator = castSpellInfo.animator;
        // The animator is read from the caller's info before the generated info replaces it.
        castSpellInfo = GenerateCastSpellInfo(castSpellInfo);

        EnemyController boss = castSpellInfo.caster.GetComponent<EnemyController>();

        if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack))
            yield break;

        // Set after the cast check, so a refused cast leaves the boss attackable.
        boss.ModIsUnitAttackAble = false;

        // starting to cast spell
        isCoolDowning = true;

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        int jumpRound = 0;

        while (jumpRound < totalJumpRound)
        {
            Vector3 targetPos = GetTargetPos(castSpellInfo, boss.CachedTransform.position);

            boss.SetFacingScale(targetPos);
            // One per round, so the delayed shrink below keeps this round's marker.
            VectorScaleTween lineTween = null;

            Vectrosity.VectorLine line = SelfCreatedSingleton<CircleRangeFactory>.Instance
            .CreateEllipse("line", 0.01f, Color.red, 40, null);
            lineTween = line.vectorObject.AddComponent<VectorScaleTween>();
            line.vectorObject.transform.position = targetPos;
            lineTween.Init(line, 0.01f, boss);
            lineTween.TweenRadius(castSpellInfo.areaOfEffect,0.3f);

            // play channeling anim
            if (isPowerfulVersion)
            {
                // C# keeps the sign of %, so round 0 gives -1 (plays), round 1 gives 0 (skips),
                // round 2 gives 1 (plays): channeling on rounds 0, 2 and 4.
                if ((jumpRound - 1) % 2 != 0)
                {
                    animator.Stop();

                    animator.Play(channelingAnimationName);
                    yield return new WaitForSeconds(animator.ClipLength(channelingAnimationName));
                }
            }
            else
            {
                animator.Stop();

                animator.Play(channelingAnimationName);
                yield return new WaitForSeconds(animator.ClipLength(channelingAnimationName));
            }


            Hashtable optional = new Hashtable();
            // The inspector curve is handed to LeanTween as the easing for the leap.
            optional.Add("ease", leapTweenType);

            // After one second, this round's lineTween shrinks its marker back down.
            LeanTween.delayedCall(1, delegate()
            {
                lineTween.TweenRadius(0.01f, 0.3f);
            });

            boss.SetFacingScale(targetPos);
            // The move lasts as long as the attack clip, so the boss lands as the clip ends.
            LeanTween.move(boss.CachedGameObject, targetPos, animator.ClipLength(animationName), optional);

            // anim 
            float animationTriggerTime = 0;
            if (animator != null && animationName != string.Empty)
            {
                if (animator.GetClipIdByName(animationName) == -1)
                {
                    // Clearing the field persists, so later rounds and later casts skip the
                    // trigger wait and the trailing wait.
                    animationName = string.Empty;
                }
                else
                {
                    // Measures how long the clip takes to reach its trigger so the remaining time
                    // can be waited out below.
                    animationTriggerTime = Time.time;
                    yield return StartCoroutine(CoWaitAnimationTriggered(animator, animationName));
                    animationTriggerTime = Time.time - animationTriggerTime;
                }
            }

            // Spawned after the trigger, so damage lines up with the attack frame rather than the
            // start of the leap.
            InstantiateAreaSpell(castSpellInfo, areaSpellPrefab);

            if (animator != null && animationName != string.Empty)
            {
                // Example: a 1.2 s clip that triggered after 0.5 s leaves 0.7 s before the next
                // round.
                float animationTime = animator.ClipLength(animationName) - animationTriggerTime;
                yield return new WaitForSeconds(animationTime);
            }

            jumpRound++;
        }

        yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));

        boss.ForceClearAnimName();
        // Restored only after the base spell book's coroutine has finished.
        boss.ModIsUnitAttackAble = true;

        if (chainSpellBook != null)
        {
            // have chain spellbook, push next spell
            BaseSpellBook spellBook = ObjectPoolController.Instantiate(chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
            yield return StartCoroutine(spellBook.Activate(castSpellInfo, OnErrorCallBack));

            //  destory after seconds
            LeanTween.delayedCall(30, delegate()
            {
                if (spellBook != null)
                    ObjectPoolController.Destroy(spellBook.gameObject);
            });

        }
    }
}
