/*
 * Runs a boss spell that makes the boss unattackable, spawns up to two totem area spells from
 * pooled spell books when more than one enemy is active, and then waits each frame until 60
 * seconds pass or the boss's wave-trigger event sets forceBreak. It then clears the totems,
 * finishes through ActivateBaseSpellBook and an optional chain spell book, and makes the boss
 * attackable again if it still exists. Spawned totem books are returned to the pool by
 * OnCastingSpellDoneEventHandler 5 seconds after they report casting done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BossRandomBuffSpellBook : MeleeSpellBook
{
	/// <summary>
	/// Its instance must carry an AreaSpellBook, because Activate reads CurrentAreaSpell from it.
	/// </summary>
	[SerializeField]
	private BaseSpellBook totemSpellBookPrefab;
	[SerializeField]
	private UnityEngine.Vector3 spawnTotemLocation = UnityEngine.Vector3.zero;
	/// <summary>
	/// Optional; when null, only the first totem is spawned.
	/// </summary>
	[SerializeField]
	private BaseSpellBook powerfulTotemSpellBookPrefab;
	[SerializeField]
	private UnityEngine.Vector3 spawnPowerfulTotemLocation = UnityEngine.Vector3.zero;

	/// <summary>
	/// Set by the boss wave-trigger event to end the totem phase early; reset on enable so a pooled
	/// instance starts fresh, and on each cast.
	/// </summary>
	private bool forceBreak;

	void OnEnable()
	{
		forceBreak = false;
	}

	public override IEnumerator Activate (CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		EnemyController boss = castSpellInfo.caster.GetComponent<EnemyController>();

		if (selfCast)
		{
			castSpellInfo.target = castSpellInfo.caster;
		}

		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);

		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack))
			yield break;

		// Restored only at the end of Activate; a refused cast leaves the boss as it was.
		boss.ModIsUnitAttackAble = false;
		forceBreak = false;
		// OnWaveTriggeredEvent unsubscribes itself when it fires, so each subscription sets
		// forceBreak at most once.
		boss.OnWaveTriggeredEvent += OnWaveTriggeredEvent;

		if (coolDown > 0f)
			isCoolDowning = true;

		if (delay > 0f)
			yield return new WaitForSeconds (delay);

		bool initialized = false;
		// Taken after the delay, so the delay does not count toward the 60-second limit, but the
		// totem spawning waits do.
		float castSpellTime = Time.time;

		AreaSpellBook totemSpellBook = null;
		AreaSpellBook powerfulTotemSpellBook = null;

		BaseSpell totemAreaSpell = null;
		BaseSpell powerfulTotemAreaSpell = null;

		while(true)
		{
			// The boss can be destroyed while this coroutine is suspended; the loop then clears the
			// totems and ends.
			if (boss == null)
			{
				if (totemAreaSpell) totemAreaSpell.DestroySpell();
				if (powerfulTotemAreaSpell) powerfulTotemAreaSpell.DestroySpell();
				break;
			}

			boss.SetFacingScale(SummonerController.Get.CachedTransform.position);

			BetterList<EnemyController> enemies = EnemyController.GetActiveEnemies();

			// Totems are spawned on the first pass only; with one or no active enemy, initialized
			// is set with no totems, and the loop just waits for the timeout or the break.
			if (!initialized)
			{
				if (enemies != null && enemies.size > 1)
				{
					CastSpellInfo newInfo = null;
					// This wait and the totem casts suspend the loop, so the timeout check is
					// first reached only after both totems are placed.
					yield return new WaitForSeconds (2);

					newInfo = castSpellInfo.Clone();

					newInfo.selfCast = false;
					// The totem is placed at the serialized spawn location rather than at the
					// spell's target.
					newInfo.spellTargetLocation = spawnTotemLocation;
					newInfo.caster = castSpellInfo.caster;
					newInfo.animator = castSpellInfo.animator;

					totemSpellBook = ObjectPoolController.Instantiate (totemSpellBookPrefab.gameObject).GetComponent<AreaSpellBook>();
					
					// The handler unsubscribes and sends this pooled book back to the pool 5
					// seconds after it reports done.
					totemSpellBook.OnCastingSpellDone += OnCastingSpellDoneEventHandler;

					yield return StartCoroutine (totemSpellBook.Activate(newInfo.Clone(), OnErrorCallBack));

					// Kept so the totem can be destroyed when the phase ends or the boss
					// disappears.
					totemAreaSpell = totemSpellBook.CurrentAreaSpell;

					if (powerfulTotemSpellBookPrefab != null)
					{
						yield return new WaitForSeconds (4);

						newInfo = castSpellInfo.Clone();
						
						newInfo.selfCast = false;
						newInfo.spellTargetLocation = spawnPowerfulTotemLocation;
						newInfo.caster = castSpellInfo.caster;
						newInfo.animator = castSpellInfo.animator;
						
						powerfulTotemSpellBook = ObjectPoolController.Instantiate (powerfulTotemSpellBookPrefab.gameObject).GetComponent<AreaSpellBook>();
						
						powerfulTotemSpellBook.OnCastingSpellDone += OnCastingSpellDoneEventHandler;
						
						yield return StartCoroutine (powerfulTotemSpellBook.Activate(newInfo.Clone(), OnErrorCallBack));

						powerfulTotemAreaSpell = powerfulTotemSpellBook.CurrentAreaSpell;
					}
				}

				initialized = true;
			}

			// Example: castSpellTime 10 ends the phase on the first frame after Time.time passes
			// 70, unless forceBreak is set sooner.
			if (forceBreak || Time.time > 60f + castSpellTime)
			{
				// The powerful totem is destroyed 0.5 seconds after the first one, and only from
				// inside this branch, so it is cleared here only while the first totem still
				// exists.
				if (totemAreaSpell)
				{
					totemAreaSpell.DestroySpell();

					LeanTween.delayedCall (0.5f, () => {
						if (powerfulTotemAreaSpell)
						{
							powerfulTotemAreaSpell.DestroySpell();
						}
					});
				}

				break;
			}
			else
			{
				yield return null;
			}
		}

		// Unity's overloaded equality makes a destroyed component compare equal to null, so this
		// skips the finish when this book was destroyed during the loop.
		if (this != null)
		{
			yield return StartCoroutine (ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));

			if (chainSpellBook != null)
			{
				BaseSpellBook spellBook = ObjectPoolController.Instantiate(chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
				yield return StartCoroutine (spellBook.Activate(castSpellInfo, OnErrorCallBack));

				// The chain book goes back to the pool 30 seconds after its Activate returns,
				// unless it is already gone.
				LeanTween.delayedCall (30, () => {
					if (spellBook != null)
					{
						ObjectPoolController.Destroy(spellBook.gameObject);
					}
				});
			}
		}

		// Skipped when the boss was destroyed during the spell.
		if (boss != null) boss.ModIsUnitAttackAble = true;
	}

	/// <summary>
	/// Skips bosses and returns the non-boss with the smallest GetCurrentHp; strict less-than keeps
	/// the first of equal values. Example: hp 40, 25, 25 returns the first 25. Returns null when
	/// the list has no non-boss enemy.
	/// </summary>
	private EnemyController GetLowestHpEnemy(BetterList<EnemyController> enemies)
	{
		float lowest = float.PositiveInfinity;

		EnemyController toBeReturned = null;

		foreach (EnemyController enemy in enemies)
		{
			if (enemy.IsBoss)
				continue;

			float hp = enemy.GetCurrentHp();

			if (hp < lowest)
			{
				toBeReturned = enemy;
				lowest = hp;
			}
		}

		return toBeReturned;
	}

	/// <summary>
	/// Aims a fresh CastSpellInfo at the enemy's transform while keeping caster and animator, then
	/// runs a pooled instance of the prefab, which OnCastingSpellDoneEventHandler later returns to
	/// the pool.
	/// </summary>
	private IEnumerator CastSpellBook(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack, EnemyController enemy, BaseSpellBook spellBookPrefab)
	{
		CastSpellInfo newInfo = new CastSpellInfo();
		
		newInfo.target = enemy.CachedTransform;
		newInfo.caster = castSpellInfo.caster;
		newInfo.animator = castSpellInfo.animator;

		BaseSpellBook spellBook = ObjectPoolController.Instantiate(spellBookPrefab.gameObject).GetComponent<BaseSpellBook>();

		spellBook.OnCastingSpellDone += OnCastingSpellDoneEventHandler;

		yield return StartCoroutine (spellBook.Activate(newInfo, OnErrorCallBack));
	}

	private void OnCastingSpellDoneEventHandler(BaseSpellBook spellbook)
	{
		// Unsubscribing first keeps this handler from scheduling a second destroy for the same
		// subscription.
		spellbook.OnCastingSpellDone -= OnCastingSpellDoneEventHandler;

		LeanTween.delayedCall (5, () => {
			if (spellbook != null)
			{
				ObjectPoolController.Destroy(spellbook.gameObject);
			}
		});
	}

	private void OnWaveTriggeredEvent(EnemyController enemy, string triggerName)
	{
		// Unsubscribes from the enemy that raised the event; triggerName is not used.
		enemy.OnWaveTriggeredEvent -= OnWaveTriggeredEvent;
		forceBreak = true;
	}

	/// <summary>
	/// Waits for the animation's trigger point, rolls hitProbability to spawn and run the effect on
	/// the target, then waits out the rest of the clip. An unknown clip name clears animationName
	/// for later calls. Example: a 1.2 s clip triggered after 0.4 s waits 0.8 s more, counted after
	/// the effect finishes.
	/// </summary>
	private IEnumerator ActivateSpellEffect(CastSpellInfo castSpellInfo, tk2dSpriteAnimator animator)
	{
		float animationTriggerTime = 0f;

		if (animator != null && animationName != string.Empty)
		{
			if (animator.GetClipIdByName(animationName) == -1)
			{
				animationName = string.Empty;
			}
			else
			{
				animationTriggerTime = Time.time;

				yield return StartCoroutine (CoWaitAnimationTriggered (animator, animationName));

				animationTriggerTime = Time.time - animationTriggerTime;
			}
		}

		if (GOKHelper.TrueOrFalse(hitProbability))
		{
			BaseSpellEffect spellEffect = InstantiateAndInit(spellEffectPrefab, castSpellInfo.target);

			OnCastingSpellEvent();

			yield return StartCoroutine (spellEffect.Activate (castSpellInfo));
		}

		if (animator != null && animationName != string.Empty)
		{
			float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;

			yield return new WaitForSeconds(animationTime);
		}
	}
}
