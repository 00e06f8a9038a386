/*
 * Casts a ranged spell that fires projectiles and applies the spell effect when each one should
 * land. Activate checks the cast, waits out the delay and the animation trigger, fires, waits for
 * the rest of the clip, then runs the base spell book's activation. A shot goes either to the
 * single target in the cast info or to up to maxTargetCount nearest targets, picked by layer and
 * sorted by distance. Each shot's start point comes from an offset, named child transforms or the
 * cast info, and its flight time from GetDuration; a delayed call then rolls hitProbability and
 * spawns the effect. GetNearestTargets writes the origin field just before sorting, and Compare
 * reads it, so Compare's ordering only holds during that sort.
 */
using UnityEngine;
using System.Collections;
using System;

public class RangeSpellBook : BaseSpellBook
{
    /// <summary>
    /// Names of child transforms of the caster that GetInitPos searches for a spawn point, tried in
    /// this order.
    /// </summary>
    protected const string SHOOT_POS = "ShootPos";
    protected const string CAST_SPELL_POS = "CastSpellPos";

    public BulletController.BulletType bulletType;
    public ProjectileInfo.Type projectileType;

    /// <summary>
    /// Any value above 1 switches ShootProjectiles to nearest-target mode; 1 or less fires one
    /// projectile.
    /// </summary>
    [SerializeField]
    protected int maxTargetCount = 1;
    /// <summary>
    /// Divisor in GetDuration, so distance divided by this gives the flight time in seconds.
    /// </summary>
    [SerializeField]
    protected float projectileTravelSpeed = 1f;
    /// <summary>
    /// Arc height for Float shots; GetDuration also counts twice this value as the vertical leg of
    /// non-straight flights.
    /// </summary>
    [SerializeField]
    protected float projectileHeight = 10f;
    [SerializeField]
    [HeavyDutyInspector.HideConditional("projectileType", ProjectileInfo.Type.MoveStraightFromTop)]
    protected Vector3 spawnOnTopProjectileOffset = Vector3.zero;
    [SerializeField]
    private string alternativeShootPos = "AlterShootPos";
    [SerializeField]
    private Vector3 projectileOffset = Vector3.zero;
    [HeavyDutyInspector.Comment("Tick true if the projectile cast shadow when casting")]
    [SerializeField]
    private bool castShadow = true;
    /// <summary>
    /// Extra seconds added to flight time before the effect is applied and before the shadow is
    /// removed.
    /// </summary>
    [SerializeField]
    private float castAreaSpellTimingMod;
    /// <summary>
    /// Child of the caster whose own children are also searched by GetPlayerCustomPos.
    /// </summary>
    private const string BUSHES = "Bushes";
    /// <summary>
    /// Reference point for Compare; written only by GetNearestTargets.
    /// </summary>
    private Vector3 origin;

    /// <summary>
    /// Raised only for MoveStraightFromTop shots, because only that case keeps the returned
    /// controller.
    /// </summary>
    public event Action<BulletController> OnShootProjectile;

    public override IEnumerator Activate(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack = null)
    {
        // The animator is read from the caller's info before it is replaced by the generated one.
        var animator = castSpellInfo.animator;
        castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
        if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack))
        {
            yield break;
        }
        // Cooldown is flagged before any waiting, so a second Activate during the delay or
        // animation sees it already set.
        isCoolDowning = true;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        OnCastingSpellEvent();
        float startCastingAnimationTime = 0f;
        if (animator != null && this.animationName != string.Empty)
        {
            // A clip id of -1 means the clip is not found; clearing the field skips both animation
            // waits, for this cast and for later casts on this instance.
            if (animator.GetClipIdByName(this.animationName) == -1)
            {
                animationName = string.Empty;
            }
            else
            {
                // The time spent waiting for the trigger is measured so the later wait covers only
                // the rest of the clip. For example, with a 1.2 s clip and a trigger after 0.5 s,
                // the wait after shooting is 0.7 s.
                startCastingAnimationTime = Time.time;
                yield return StartCoroutine(CoWaitAnimationTriggered(animator, this.animationName));
                startCastingAnimationTime = Time.time - startCastingAnimationTime;
            }
        }

        ShootProjectiles(castSpellInfo);
        if (animator != null && this.animationName != string.Empty)
        {
            var animationTime = Helper.ClipLength(animator, this.animationName) - startCastingAnimationTime;
            yield return new WaitForSeconds(animationTime);
        }
        // Base activation starts only after the projectiles are fired and the clip has played out.
        yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
    }

    protected virtual void ShootProjectilesToNearestTargets(CastSpellInfo castSpellInfo, Transform[] nearestTargets)
    {
        foreach (var nearestTarget in nearestTargets)
        {
            // Each target gets its own clone, so setting target does not change the shared cast
            // info or the other shots.
            var projectileInfo = castSpellInfo.Clone();
            projectileInfo.target = nearestTarget;
            InstantiateAndShootProjectile(projectileInfo);
        }
    }

    protected virtual void ShootProjectiles(CastSpellInfo castSpellInfo)
    {
        if (maxTargetCount > 1)
        {
            // If no target is found, nothing is fired in this mode.
            var nearestTargets = GetNearestTargets(castSpellInfo.caster, maxTargetCount, castingRange, castSpellInfo);
            if (nearestTargets != null && nearestTargets.Length > 0)
            {
                ShootProjectilesToNearestTargets(castSpellInfo, nearestTargets);
            }
        }
        else
        {
            InstantiateAndShootProjectile(castSpellInfo);
        }
    }

    /// <summary>
    /// The computed point is the start position only for MoveStraightFromTop; the other types take
    /// their start from GetInitPos and ignore it.
    /// </summary>
    protected virtual void InstantiateAndShootProjectile(CastSpellInfo info)
    {
        // A projectile from the top starts spawnOnTopProjectileOffset above its landing point.
        ApplyInstantiateAndShootProjectile(info, this.projectileTravelSpeed, GetTargetPos(info) + spawnOnTopProjectileOffset);
    }

    /// <summary>
    /// Applies the instantiate and shoot projectile.
    /// </summary>
    /// <returns>The set projectile controller, remember to null check</returns>
    /// <param name="info">cast spell info</param>
    protected virtual BulletController ApplyInstantiateAndShootProjectile(CastSpellInfo info, float projectileTravelSpeed, Vector3 initProjectilePos = default(Vector3))
    {
        // The target is captured now so the delayed hit callback uses this shot's target.
        var nearestTarget = info.target;
        float duration = 0;
        var projectileInitPos = GetInitPos(info, CAST_SPELL_POS, SHOOT_POS);
        var targetPos = GetTargetPos(info);
        // A top-down shot is timed from its raised spawn point with zero arc height; the others
        // are timed along an arc from the caster-side start.
        if (projectileType == ProjectileInfo.Type.MoveStraightFromTop)
            duration = GetDuration(projectileTravelSpeed, 0, initProjectilePos, targetPos, true);
        else
        {
            duration = GetDuration(projectileTravelSpeed, projectileHeight, projectileInitPos, targetPos, false);
        }
        BulletController projectileController = null;
        switch (projectileType)
        {
            case ProjectileInfo.Type.Float:
                // The controllers from these calls are not kept, so for Float and MoveStraight
                // this method returns null and no event is raised.
                BulletController.FireCurve(bulletType, projectileInitPos, targetPos, projectileHeight, duration);
                break;
            case ProjectileInfo.Type.MoveStraight:
                BulletController.FireStraight(bulletType, projectileInitPos, targetPos, duration);
                break;
            case ProjectileInfo.Type.MoveStraightFromTop:
                projectileController = BulletController.FireStraight(bulletType, initProjectilePos, targetPos, duration);
                projectileController.bodyAnim.Sprite.SortingOrder = 10000;
                if (castShadow)
                {
                    GameObject blobShadowPref = Resources.Load<GameObject>("Prefabs/Skill/blob_shadow");
                    GameObject blobShadow = Instantiate(blobShadowPref, Vector3.zero, blobShadowPref.transform.rotation) as GameObject;
                    // The shadow sits at ground height, with x from the spawn point and z from the
                    // target.
                    blobShadow.transform.position = new Vector3(initProjectilePos.x, 0, targetPos.z);
                    // The shadow's lifetime matches totalDelay below, so it disappears when the
                    // effect is applied.
                    StartCoroutine(BlobFollow(blobShadow, duration + castAreaSpellTimingMod + projectileController.bulletSpawnDelay, projectileController, targetPos));
                }
                if (OnShootProjectile != null)
                    OnShootProjectile(projectileController);
                break;
        }
        // Example: flight 2 s, timing mod 0.3 s and a spawn delay of 0.2 s give 2.5 s before the
        // hit roll.
        var totalDelay = duration + castAreaSpellTimingMod;
        if (projectileController != null)
        {
            totalDelay += projectileController.bulletSpawnDelay;
        }
        LeanTween.delayedCall(totalDelay, () =>
        {
            // On a failed roll the projectile still flies, but no effect is spawned.
            if (GOKHelper.TrueOrFalse(hitProbability))
            {
                ApplySpellEffect(nearestTarget, info);
            }
            return;
        });
        return projectileController;
    }

    /// <summary>
    /// Moves the shadow along x with the projectile each frame while its z stays fixed, and
    /// destroys the shadow after duration seconds.
    /// </summary>
    IEnumerator BlobFollow(GameObject blobShadow, float duration, BulletController projectile, Vector3 targetPos)
    {
        Transform blobTransform = blobShadow.transform;
        Transform projectileTransform = projectile.CachedTransform;
        float startTime = 0;
        while (true)
        {
            yield return null;
            // Zero marks the start time as unset; timing begins on the first frame after the
            // coroutine starts.
            if (startTime == 0)
            {
                startTime = Time.time;
            }
            blobTransform.position = new Vector3(projectileTransform.position.x, 0, blobTransform.position.z);
            if (startTime + duration < Time.time)
            {
                Destroy(blobTransform.gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Searches only the caster's direct children, plus one level inside Bushes, returning the
    /// first name match in child order, or null.
    /// </summary>
    protected Transform GetPlayerCustomPos(CastSpellInfo info, string keyWord)
    {
        var player = info.caster;
        foreach (Transform child in player)
        {
            if (child.name.Equals(BUSHES))
            {
                foreach (Transform inChild in child)
                {
                    if (inChild.name.Equals(keyWord))
                    {
                        return inChild;
                    }
                }
            }
            else if (child.name.Equals(keyWord))
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Precedence for Float and MoveStraight is the caster plus a nonzero projectileOffset, then
    /// the main named point, then the alternative one. Every other case, including neither point
    /// being found, falls back to the cast info.
    /// </summary>
    protected Vector3 GetInitPos(CastSpellInfo info, string mainProjectilePos, string altProjectilePos)
    {
        if (projectileType == ProjectileInfo.Type.Float || projectileType == ProjectileInfo.Type.MoveStraight)
        {
            if (projectileOffset != Vector3.zero)
            {
                // A nonzero offset from the caster takes precedence over named points.
                return info.caster.position + projectileOffset;
            }
            var projectileSpawnPosition = GetPlayerCustomPos(info, mainProjectilePos);
            if (projectileSpawnPosition == null)
            {
                var altProjectileSpawnPosition = GetPlayerCustomPos(info, altProjectilePos);
                if (altProjectileSpawnPosition != null)
                {
                    return altProjectileSpawnPosition.position;
                }
            }
            else
            {
                return projectileSpawnPosition.position;
            }
        }

        return GetInitPosElseCasterPos(info);
    }

    protected Vector3 GetInitPosElseCasterPos(CastSpellInfo info)
    {
        // A zero vector counts as unset, so an initPos exactly at the world origin is replaced by
        // the caster's position.
        if (info.initPos != Vector3.zero)
        {
            return info.initPos;
        }
        return info.caster.position;
    }

    protected Vector3 GetTargetPos(CastSpellInfo info)
    {
        // With no target transform, the shot aims at a fixed location from the cast info.
        if (info.target == null)
        {
            return info.spellTargetLocation;
        }
        else
        {
            return info.target.position;
        }
    }

    protected virtual void ApplySpellEffect(Transform target, CastSpellInfo info)
    {
        // The effect is created at the target and told that the projectile has finished.
        var spellEffect = InstantiateAndInit(spellEffectPrefab, target);
        spellEffect.ProjectileDoneTweening(info);
    }

    /// <summary>
    /// Gets the nearest targets to origin.
    /// </summary>
    /// <returns>The nearest targets.</returns>
    /// <param name="caster">Caster.</param>
    /// <param name="maxTargetCount">Max target count.</param>
    /// <param name="castingRange">Casting range.</param>
    protected Transform[] GetNearestTargets(Transform caster, int maxTargetCount, float castingRange, CastSpellInfo castSpellInfo)
    {
        var respondingLayer = castSpellInfo.respondingLayer;
        var chainTargets = castSpellInfo.chainTargets;
        Transform[] nearestTargets = null;
        var origin = GetInitPos(castSpellInfo, CAST_SPELL_POS, SHOOT_POS);
        // The mask must equal exactly the single Enemy or Player layer bit; any other mask yields
        // an empty array.
        if (respondingLayer.value == (1 << LayerMask.NameToLayer("Enemy")))
        {
            var enemies = GOKHelper.GetNearbyEnemies(castingRange, origin);
            if (enemies != null)
            {
                nearestTargets = enemies.ToTransforms();
            }
        }
        else if (respondingLayer.value == (1 << LayerMask.NameToLayer("Player")))
        {
            var players = GOKHelper.GetNearByPlayers(castingRange, origin);
            if (players != null)
            {
                nearestTargets = players.ToTransforms();
            }
        }
        if (nearestTargets == null || nearestTargets.Length == 0)
        {
            // An empty array rather than null is returned, so callers may still check both.
            return new Transform[] { };
        }
        var nearestList = new BetterList<Transform>();
        foreach (var target in nearestTargets)
        {
            // Targets already in the chain and the caster itself are skipped, so a chained cast
            // never hits the same target twice.
            if (chainTargets != null && chainTargets.Contains(target))
            {
                continue;
            }
            if (target == caster)
            {
                continue;
            }
            nearestList.Add(target);
        }
        // origin must be set before Sort, because Compare measures from it.
        this.origin = origin;
        if (nearestList.size > 0)
        {
            nearestList.Sort(Compare);
        }
        // Example: four candidates and maxTargetCount 3 give 3; two candidates give 2.
        var actualMaxTargetCount = nearestList.size >= maxTargetCount ? maxTargetCount : nearestList.size;
        Transform[] actualNearestTargets = new Transform[actualMaxTargetCount];
        var nextTargetIndex = 0;
        // The list is sorted nearest first, so copying its head keeps the closest targets.
        for (int i = 0; i < nearestList.size; i++)
        {
            actualNearestTargets[nextTargetIndex] = nearestList[i];
            nextTargetIndex++;
            if (nextTargetIndex == actualMaxTargetCount)
            {
                break;
            }
        }
        return actualNearestTargets;
    }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    /// <returns>The duration.</returns>
    /// <param name="projectileTravelSpeed">Projectile travel speed.</param>
    /// <param name="projectileHeight">Projectile height.</param>
    /// <param name="projectileInitPos">Projectile init position.</param>
    /// <param name="targetPos">Target position.</param>
    /// <param name="isStraight">If set to <c>true</c> is straight.</param>
    protected float GetDuration(float projectileTravelSpeed, float projectileHeight, Vector3 projectileInitPos, Vector3 targetPos, bool isStraight = true)
    {
        if (isStraight)
        {
            // Both points go through yZeroed before measuring, so any difference in their y values
            // is ignored.
            var distance = Vector3.Distance(projectileInitPos.yZeroed(), targetPos.yZeroed());
            return distance / projectileTravelSpeed;
        }
        else
        {
            var horizontalDistance = Vector3.Distance(projectileInitPos.yZeroed(), targetPos.yZeroed());
            // Example: a horizontal distance of 6 and a height of 4 give a vertical leg of 8, a
            // path of 10, and 2 s at speed 5.
            var verticalDistance = projectileHeight * 2;
            var distance = Mathf.Sqrt(horizontalDistance * horizontalDistance + verticalDistance * verticalDistance);
            return distance / projectileTravelSpeed;
        }
    }

    /// <summary>
    /// Orders transforms by squared distance to origin, nearest first; squares keep the same order
    /// without a square root.
    /// </summary>
    private int Compare(System.Object x, System.Object y)
    {
        var xOriginVector = ((Transform)x).position - origin;
        float xSqur = xOriginVector.sqrMagnitude;
        var yOriginVector = ((Transform)y).position - origin;
        float ySqur = yOriginVector.sqrMagnitude;
        return xSqur.CompareTo(ySqur);
    }
}
