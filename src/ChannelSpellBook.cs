using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a channel animation for a while before the spell effect is inflicted, then activates an optional chained spell book.
/// </summary>
public class ChannelSpellBook : BaseSpellBook
{
	[SerializeField]
	private float channelTime;
	[SerializeField]
	private string channelAnim = string.Empty;

	public override IEnumerator Activate (CastSpellInfo castSpellInfo, System.Action<StaffErrorInfo> OnErrorCallBack)
	{
		// With selfCast the caster's own transform becomes the target, and it is read before
		// GenerateCastSpellInfo replaces castSpellInfo.
		Transform target = null;
		if (selfCast)
		{
			castSpellInfo.target = castSpellInfo.caster;
		}
		target = castSpellInfo.target;
		tk2dSpriteAnimator animator = castSpellInfo.animator;

		castSpellInfo = GenerateCastSpellInfo (castSpellInfo);
		if (!AbleToCastSpell (castSpellInfo, OnErrorCallBack)) yield break;
		if (coolDown > 0f)
		{
			// The cooldown flag is set only when coolDown is positive, and it is set before the
			// delay so that a recast during the wait is already blocked.
			isCoolDowning = true;
		}
		if (delay > 0f)
		{
			yield return new WaitForSeconds (delay);
		}

		// Channel before casting
		// The channel clip plays for channelTime seconds whatever its own length is, and then the
		// cast clip takes over.
		if (animator != null)
		{
			animator.Stop ();
			animator.Play (channelAnim);
		}
		yield return new WaitForSeconds (channelTime);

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
				yield return StartCoroutine (CoWaitAnimationTriggered(animator, animationName));
				// The elapsed time until the trigger is kept so the finish wait only covers the
				// rest of the clip. For example, a 1.2 s clip that triggers at 0.5 s leaves 0.7 s.
				animationTriggerTime = Time.time - animationTriggerTime;
			}
		}
		#endregion

		if (GOKHelper.TrueOrFalse(hitProbability))
		{
			BaseSpellEffect spellEffect = InstantiateAndInit (spellEffectPrefab, target);
			OnCastingSpellEvent ();
			// The effect coroutine runs to completion before the finish wait starts, so a long
			// effect stretches out the whole cast.
			yield return StartCoroutine (spellEffect.Activate(castSpellInfo));
		}

		#region finish
		// wait end of animation
		if (animator != null && animationName != string.Empty)
		{
			float animationTime = Helper.ClipLength(animator, animationName) - animationTriggerTime;
			yield return new WaitForSeconds (animationTime);
		}

		// In case, player activate spell and pass into next scene immediatelly
		if (this != null)
		{
			yield return StartCoroutine (ActivateBaseSpellBook (castSpellInfo, OnErrorCallBack, true));

			if (chainSpellBook != null)
			{
				// The chained book is a pooled copy, so its own state and cooldown stay apart from
				// the prefab's.
				BaseSpellBook spellBook = ObjectPoolController.Instantiate (chainSpellBook.gameObject).GetComponent<BaseSpellBook>();
				yield return StartCoroutine (spellBook.Activate (castSpellInfo, OnErrorCallBack));
				// The pooled copy is returned after 30 s. The null check covers the case where it
				// was destroyed first, for example by a scene change.
				LeanTween.delayedCall (30f, () =>
				{
					if (spellBook != null)
					{
						ObjectPoolController.Destroy (spellBook.gameObject);
					}
				});
			}
		}
		#endregion
	}
}
