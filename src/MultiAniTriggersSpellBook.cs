using UnityEngine;
using System.Collections;

/// <summary>
/// If you want to create a spell book to spawn a different projectile on the different frame event in on animation  
/// you need to enter it here in the inspector
/// </summary>
public class MultiAniTriggersSpellBook : BaseSpellBook
{
	#region Inspector
	/// <summary>
	/// This counts the entries of aniSpellEffects already fired. It also picks which triggerName
	/// the next animation event must match.
	/// </summary>
	private int triggerCount;

	/// <summary>
	/// The order of the entries must follow the order of the events in the clip, because each
	/// trigger is matched only against the entry at triggerCount.
	/// </summary>
	[System.Serializable]
	private class AniTriggerSpellEffects
	{
	    // The animation event name need to connect with spell effect here
	    public string triggerName = string.Empty;
	    public BaseSpellEffect spellEffect;
	}

	[SerializeField]
	private AniTriggerSpellEffects[] aniSpellEffects;

	[SerializeField]
	private BaseSpellEffect unitEndAnimationSpellEffect;

	[SerializeField]
	private string unitEndAnimationName = string.Empty;

	[HeavyDutyInspector.Comment("One shoot sound effect which will play only once when casting spell.", HeavyDutyInspector.CommentType.Info, 0)]
	[SerializeField]
	private string multiAniSound = string.Empty;
	#endregion

	public override IEnumerator Activate (CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
	{
		Transform caster = castSpellInfo.caster;
		Transform target = castSpellInfo.target;
		tk2dSpriteAnimator animator = castSpellInfo.animator;

		castSpellInfo = GenerateCastSpellInfo (castSpellInfo);
		if (!AbleToCastSpell (castSpellInfo, OnErrorCallBack)) yield break;
		if (coolDown > 0f)
		{
			isCoolDowning = true;
		}
		if (delay > 0f)
		{
			yield return new WaitForSeconds (delay);
		}

		MainController.PlayAudio_SoundEffect(multiAniSound);

		yield return StartCoroutine (ApplyAnimationTriggerSpellEffect (castSpellInfo, caster, target, animator));
		
		// Back to idle animation
		if (animator != null) animator.Play ("Idle");

		yield return StartCoroutine (ActivateBaseSpellBook (castSpellInfo, OnErrorCallBack, true));
	}

	private IEnumerator ApplyAnimationTriggerSpellEffect (CastSpellInfo castSpellInfo, Transform caster, Transform target, tk2dSpriteAnimator animator)
	{
		if(animator != null && animationName != string.Empty)
		{
			if (animator.GetClipIdByName(animationName) == -1)
			{
				// In case animation name not found
				animationName = string.Empty;
			}
			else
			{
				float animationTriggerTime = Time.time;

				// Start play spell casting animation
				animator.Play (animationName);
				
				// When animation event triggered, need to trigger a spell effect from here
				animator.AnimationEventTriggered += AnimationEventTriggered;

				// Reset trigger count
				triggerCount = 0;
				// The timeout counts frame time only until waitForAnimationTimeout is passed.
				// After that the loop also ends when every entry has fired.
				float timeOutTimer = 0f;
				// Wait for all animation triggered between two event happen
				while (true)
				{
					if (timeOutTimer <= waitForAnimationTimeout) 
					{
						timeOutTimer += Time.deltaTime;
						if (timeOutTimer > waitForAnimationTimeout) 
						{
							ResetAnimationTriggered (animator);
							break;
						}
					}
					
					// Spell effect inflict event found all
					if (triggerCount == aniSpellEffects.Length)
					{
						ResetAnimationTriggered (animator);
						break;
					}
					if (animationTriggered)
					{
						// Animation event found one
						animationTriggered = false;

						// Only one frame event to trigger spell effect when stop animation
						yield return StartCoroutine (ApplySpellEffectOnTarget(castSpellInfo, caster, target, aniSpellEffects[triggerCount].spellEffect));

						// Add count to fetch next AniName triggered
						triggerCount ++;
					}
					yield return null;
				}
				
				// Calculate how seconds not play, after animation event triggered
				animationTriggerTime = Time.time - animationTriggerTime;

				// wait end of animation
				float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
				yield return new WaitForSeconds (animationTime);

				// Cast end animation (On/Off) and spell effect
				if (unitEndAnimationName != string.Empty)
				{
					animator.Play (unitEndAnimationName);
					// Removed once the end trigger is found or the wait times out.
					animator.AnimationEventTriggered += EndAnimationEventTriggered;

					float endAnimationTime = Time.time;
					// Waits for the INFLICT_DMG_TRIGGER_NAME frame of the end clip, at most
					// waitForAnimationTimeout.
					while (Time.time - endAnimationTime < waitForAnimationTimeout)
					{
						if (animationTriggered) 
						{
							// Animation event found one
							animationTriggered = false;
							break;
						}
						yield return null;
					}
					animator.AnimationEventTriggered -= EndAnimationEventTriggered;
					yield return StartCoroutine (ApplySpellEffectOnTarget(castSpellInfo, caster, target, unitEndAnimationSpellEffect));
					
					endAnimationTime = Time.time - endAnimationTime;
					yield return new WaitForSeconds (Helper.ClipLength(animator, unitEndAnimationName) - endAnimationTime);
				}
			}
		}
	}

	private IEnumerator ApplySpellEffectOnTarget(CastSpellInfo castSpellInfo, Transform caster, Transform target, BaseSpellEffect spellEffectPrefab)
	{
		if (GOKHelper.TrueOrFalse(hitProbability))
		{
			BaseSpellEffect spellEffect = InstantiateAndInit (spellEffectPrefab, target);
			yield return StartCoroutine (spellEffect.Activate(castSpellInfo));	// To play out effect
			// The cast event fires only after the effect has finished, and only when the hit roll
			// succeeded.
			OnCastingSpellEvent ();
		}
	}

	private void ResetAnimationTriggered (tk2dSpriteAnimator animator)
	{
		animator.AnimationEventTriggered -= AnimationEventTriggered;
		triggerCount = 0;
		animationTriggered = false;
	}

	protected override void AnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip,int frameCount) 
	{
		string clipName = clip.name;
		// Comparing lengths first skips the string comparison for clips with other names. Events
		// from other clips are ignored.
		if (clipName.Length == animationName.Length && clipName.Equals(animationName))
		{
			// An event arriving after every entry has fired, before the handler is removed, is ignored.
			if (triggerCount < aniSpellEffects.Length && clip.GetFrame(frameCount).eventInfo.Equals(aniSpellEffects[triggerCount].triggerName))
			{
				animationTriggered = true;
			}
		}
	}

	protected void EndAnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip,int frameCount) 
	{
		string clipName = clip.name;
		if (clipName.Length == unitEndAnimationName.Length && clipName.Equals(unitEndAnimationName))
		{
			if (clip.GetFrame(frameCount).eventInfo.Equals(INFLICT_DMG_TRIGGER_NAME))
			{
				animationTriggered = true;
			}
		}
	}
}
