/*
 * Casts a volley of maxTargetCount projectiles at one spot: the first spawns at an offset above
 * the target's position and the rest above random points within areaOfEffect of it, spaced
 * eachProjectileDelay seconds apart. Activate checks the cast, waits the delay and the cast clip's
 * trigger frame, runs the whole volley, waits out the rest of the clip, then calls
 * ActivateBaseSpellBook. Area spells this book spawns get areaSpellRad as their radius.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One casting can use on two more jutsu or spell prefab.
/// </summary>
public class MultiRangeAreaSpellBook : RangeAreaSpellBook
{
    /// <summary>
    /// Seconds between consecutive shots; there is no wait after the last.
    /// </summary>
    [SerializeField]
    private float eachProjectileDelay = 0.2f;
    /// <summary>
    /// Radius given to each area spell through the ApplySpellEffect override.
    /// </summary>
    [SerializeField]
    private float areaSpellRad = 10f;

    protected IEnumerator CoShootProjectiles(CastSpellInfo castSpellInfo)
    {
        bool isRight = false;
        // Each shot flies with no target, which is handed back once it is fired, so an Aura or
        // Shield lands on it.
        Transform target = castSpellInfo.target;
        for (int i = 0; i < maxTargetCount; i++)
        {
            if (i == 0)
            {
                // Every later shot scatters around this one position, taken from the target when
                // the volley starts.
                castSpellInfo.spellTargetLocation = castSpellInfo.target.position;
                castSpellInfo.target = null;

                Vector3 targetPos = castSpellInfo.spellTargetLocation;
                // The side is decided once from the first shot and reused for every scattered
                // shot, even if a random point lands on the caster's other side.
                isRight = IsTargetAtRight(castSpellInfo);
                Vector3 firstProjectileInitPos = targetPos + GetSpawnOnTopProjectileOffset(castSpellInfo, isRight);
                ApplyInstantiateAndShootProjectile(castSpellInfo, projectileTravelSpeed, firstProjectileInitPos);
                castSpellInfo.target = target;
            }
            else
            {
                CastSpellInfo info = castSpellInfo.Clone();
                info.target = null;

                // The unit-circle sample is laid on the XZ plane: with areaOfEffect 3 and a sample
                // of (0.5, -0.2), the offset is (1.5, 0, -0.6).
                Vector2 randPos = Random.insideUnitCircle * castSpellInfo.areaOfEffect;
                Vector3 newRandPos = castSpellInfo.spellTargetLocation + new Vector3(randPos.x, 0, randPos.y);
                info.spellTargetLocation = newRandPos;

                Vector3 projectileOffset = GetSpawnOnTopProjectileOffset(info, isRight);
                Vector3 projectileInitPos = newRandPos + projectileOffset;

                ApplyInstantiateAndShootProjectile(info, projectileTravelSpeed, projectileInitPos);
                info.target = target;
            }

            // With 3 shots and a 0.2 second delay, the volley lasts 0.4 seconds.
            if (i != maxTargetCount - 1)
            {
                yield return new WaitForSeconds(eachProjectileDelay);
            }
        }
    }

    protected Vector3 GetSpawnOnTopProjectileOffset(CastSpellInfo info, bool isRight)
    {
        if (!isRight)
        {
            // Mirrors only x, so an offset of (2, 5, 0) becomes (-2, 5, 0) for a target on the
            // left.
            return new Vector3(-spawnOnTopProjectileOffset.x, spawnOnTopProjectileOffset.y, spawnOnTopProjectileOffset.z);
        }
        return spawnOnTopProjectileOffset;
    }

    protected bool IsTargetAtRight(CastSpellInfo info)
    {
        // A target at exactly the caster's x counts as on the right.
        if (info.caster.position.x - info.spellTargetLocation.x <= 0)
        {
            return true;
        }

        return false;
    }

    public override IEnumerator Activate(CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
    {
        tk2dSpriteAnimator animator = castSpellInfo.animator;

        castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
        if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) yield break;
        // Set on every cast that passes AbleToCastSpell, with no check on coolDown.
        isCoolDowning = true;

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Raised once, before the animation and the volley.
        OnCastingSpellEvent();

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
                yield return StartCoroutine(CoWaitAnimationTriggered(animator, animationName));
                animationTriggerTime = Time.time - animationTriggerTime;
            }
        }
        #endregion

        yield return StartCoroutine(CoShootProjectiles(castSpellInfo));

        #region finish
        // wait end of animation
        if (animator != null && animationName != string.Empty)
        {
            // Only the wait for the trigger frame is subtracted: a 1.5 second clip triggered after
            // 0.5 seconds waits another 1.0 second after the volley.
            float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
            yield return new WaitForSeconds(animationTime);
        }

        // In case, player activate spell and pass into next scene immediatelly
        if (this != null)
        {
            // Apply effect on units and friendlies in range
            yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
        }
        #endregion
    }

    protected override void ApplySpellEffect(Transform target, CastSpellInfo info)
    {
        // The radius goes on a clone, so castSpellInfo's own areaOfEffect, which sets the scatter
        // in CoShootProjectiles, is left as it was.
        CastSpellInfo newInfo = info.Clone();
        newInfo.areaOfEffect = areaSpellRad;
        base.ApplySpellEffect(target, newInfo);
    }
}
