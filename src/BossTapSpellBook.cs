/*
 * Runs a boss channeling spell: after the cast checks and delay it rolls hitProbability, plays the
 * effect, then loops the channeling animation with a tap marker over the boss while counting taps
 * from the boss's OnTapCollider event. Reaching numOfTapToCancel taps ends the channel through
 * ActivateBaseSpellBook only, while outlasting channelingTime also launches the chain spell book.
 * Activate and OnTapCollider share currentTapCount and boss, and OnDestroy unsubscribes from the
 * boss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BossTapSpellBook : BaseSpellBook
{
	[SerializeField]
	private int numOfTapToCancel = 5;
	[SerializeField]
	private float channelingTime = 5f;
	[SerializeField]
	private string channelingAnimation = "Shield";

	int currentTapCount;
	EnemyController boss;

	public override IEnumerator Activate (CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		Transform target = null;
		if (selfCast)
			castSpellInfo.target = castSpellInfo.caster;

		target = castSpellInfo.target;
		tk2dSpriteAnimator animator = castSpellInfo.animator;
		
		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack))
			yield break;
		
		if (coolDown > 0f)
			isCoolDowning = true;
		
		if (delay > 0f)
			yield return new WaitForSeconds (delay);

		if (GOKHelper.TrueOrFalse(hitProbability))
		{
			boss = castSpellInfo.caster.GetComponent<EnemyController>();
			// Removing before adding keeps a single subscription when this book is activated again
			// on the same boss.
			boss.OnTapCollider -= OnTapCollider;
			boss.OnTapCollider += OnTapCollider;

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
			
			BaseSpellEffect spellEffect = InstantiateAndInit(spellEffectPrefab, target);
			
			OnCastingSpellEvent();
			
			yield return StartCoroutine (spellEffect.Activate (castSpellInfo));
			
			if (animator != null && animationName != string.Empty)
			{
				// The remaining part of the clip after its trigger point; for example, a 1.5 s
				// clip triggered after 0.5 s waits 1 s more.
				float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
				
				yield return new WaitForSeconds(animationTime);
			}

			if (animator != null) animator.Play(channelingAnimation);

			GameObject tapHere = GOKHelper.ShowFingerTap(castSpellInfo.caster.transform);

			float startedTime = Time.time;

			// Reset only here, so taps made during the effect and its animation are discarded.
			currentTapCount = 0;		

			while(true)
			{
				yield return new WaitForSeconds(0.02f);

				// With numOfTapToCancel 5 the fifth tap cancels; the count is checked every 0.02
				// seconds.
				if (currentTapCount >= numOfTapToCancel)
				{
					yield return StartCoroutine (ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));

					boss.OnTapCollider -= OnTapCollider;

					break;
				}
				else if (Time.time - startedTime > channelingTime)
				{
					if (this != null)
					{
						yield return StartCoroutine (ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
						
						if (chainSpellBook != null)
						{
							BaseSpellBook spellBook = ObjectPoolController.Instantiate(chainSpellBook.gameObject).GetComponent<BaseSpellBook>();

							CastSpellInfo newInfo = castSpellInfo.Clone();

							yield return StartCoroutine (spellBook.Activate(newInfo, OnErrorCallBack));

							// The chain book goes back to the pool 30 seconds after its Activate
							// returns.
							LeanTween.delayedCall (30, () => {
								if (spellBook != null)
								{
									ObjectPoolController.Destroy(spellBook.gameObject);
								}
							});
						}
					}

					boss.OnTapCollider -= OnTapCollider;

					break;
				}
			}

			// Both exits from the loop reach this point, so the tap marker is removed either way.
			if (tapHere != null)
			{
				UnityEngine.Object.Destroy(tapHere);
			}
		}
		else
		{
			// A missed roll still finishes the cast, so its cooldown runs out.
			yield return StartCoroutine (ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
		}
	}

	/// <summary>
	/// Counts every tap on the boss while subscribed, including taps made before the channel
	/// starts.
	/// </summary>
	private void OnTapCollider(EnemyController enemyController)
	{
		currentTapCount++;
	}

	/// <summary>
	/// Covers destruction mid-channel, when the loop's own unsubscribe is never reached.
	/// </summary>
	void OnDestroy()
	{
		if (boss != null)
		{
			boss.OnTapCollider -= OnTapCollider;
		}
	}
}
