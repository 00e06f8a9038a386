/*
 * Makes a boss tunnel-charge chargeCount times while an extra sprite plays "Panic". After each
 * charge the boss faces the summoner and becomes unattackable, and a fresh pooled copy of
 * multiRangeAreaSpellbook runs its summon. The target override hands out points from a list that
 * it fills lazily and refills once all have been used. Each point sits travelDist from the
 * summoner. targetLocations and locationCount carry that cycle across calls and casts.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;
using HeavyDutyInspector;

public class WorzulChargeBombardSpellbook : BossTunnelSpellBook
{
    [SerializeField]
    ElderTrollMultiRangeAreaSpellBook multiRangeAreaSpellbook = null;
    [SerializeField]
    tk2dSpriteAnimator spriteAnimator=null;

    [HeavyDutyInspector.Comment("if 4 mean, the boss will charge 4 times.", HeavyDutyInspector.CommentType.None, 0)]
    [SerializeField]
    int chargeCount = 4;

    /// <summary>
    /// Shared state of GetTargetLocation: the planned charge points and how many have been handed
    /// out.
    /// </summary>
    BetterList<Vector3> targetLocations = new BetterList<Vector3>();
    int locationCount;

    public override IEnumerator Activate(CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
    {
        castSpellInfo = GenerateCastSpellInfo(castSpellInfo);

        if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack))
            yield break;

        // starting to cast spell
        if (coolDown > 0)
            isCoolDowning = true;
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        spriteAnimator.gameObject.SetActive(true);
        spriteAnimator.Play("Panic");

        EnemyController boss = castSpellInfo.caster.GetComponent<EnemyController>();

        int currentChargeCount = 0;
        while (currentChargeCount < chargeCount)
        {
            // notify has cast spell
            OnCastingSpellEvent();

            yield return StartCoroutine(DoTunnelSpell(castSpellInfo, boss));

            // Clears the finished charge's tween and the caster's targeting before the summon
            // phase.
            this.bossMoveTween = null;
            castSpellInfo.caster.SendMessage("ResetTarget");
            castSpellInfo.caster.SendMessage("ClearSurroundPoints");

            tk2dSpriteAnimator animator = castSpellInfo.animator;

            boss.SetFacingScale(SummonerController.Get.CachedTransform.position);
            // Immortality is dropped while ModIsUnitAttackAble stays false until every charge is
            // done.
            boss.SetImmortal(false);
            boss.ModIsUnitAttackAble = false;

            // after active tunnel spell, do summon spell, create new spell book
            BaseSpellBook summonUnitsSpellbook = CreateNewSpellBook(multiRangeAreaSpellbook);
            // The summon gets a Clone of the info instead of the same instance the charges keep
            // using.
            CastSpellInfo newCastSpellInfo = castSpellInfo.Clone();

            // summon
            yield return StartCoroutine(summonUnitsSpellbook.Activate(newCastSpellInfo, OnErrorCallBack));

            // summon then re-active tunnel spell
            animator.Play("Idle");

            currentChargeCount++;
        }

        boss.ModIsUnitAttackAble = true;
        spriteAnimator.gameObject.SetActive(false);
        spriteAnimator.Stop();

        // do base cast spell
        yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
    }

    protected override Vector3 GetTargetLocation(CastSpellInfo info)
    {
        // Rebuilds on the first call and again once every planned point has been returned.
        if (targetLocations.size == 0 || locationCount == chargeCount)
        {
            targetLocations.Clear();

            Vector3 summonerPos = SummonerController.Get.CachedTransform.position;
            for (int i = 0; i < chargeCount; ++i)
            {
                // Indexes dirs up to chargeCount - 1, so dirs needs at least chargeCount entries.
                Vector3 loc = dirs[i].normalized * travelDist + summonerPos;
                targetLocations.Add(loc);
            }
            GOKHelper.Shuffle(targetLocations);

            // let target location be srouned by four directions
            Vector3 nearestLocation = base.GetTargetLocation(info);
            Vector3 lastTargetLocation = targetLocations[0];

            targetLocations.Remove(lastTargetLocation);
            targetLocations.Remove(nearestLocation);

            targetLocations.Insert(0, nearestLocation);
            targetLocations.Add(lastTargetLocation);

            locationCount = 0;
        }

        // Hands out points in list order; the rebuild above resets locationCount to 0.
        Vector3 targetLocation = targetLocations[locationCount];
        locationCount++;
        return targetLocation;
    }

    BaseSpellBook CreateNewSpellBook(BaseSpellBook spellbookPrefab, float lifeTimeInSeconds = 30)
    {
        BaseSpellBook spellBook = ObjectPoolController.Instantiate(spellbookPrefab.gameObject).GetComponent<BaseSpellBook>();

        // The copy goes back to the pool after lifeTimeInSeconds, with a null check for a copy
        // already destroyed.
        LeanTween.delayedCall(lifeTimeInSeconds, delegate()
        {
            if (spellBook != null)
                ObjectPoolController.Destroy(spellBook.gameObject);
        });
        return spellBook;
    }
}
